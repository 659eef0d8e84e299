/*
 * Holds one NPC's dialog state. It loads every dialog text asset for the NPC's type and groups
 * them by DialogTypes, works out which conversation options to offer, then picks a conversation
 * and starts it. When the conversation ends, it applies the outcome. UpdateDialogOptions builds
 * the choice list. A SetDialog overload then loads the first DialogLine and records the type
 * through HasDialog, and HandleComplete later dispatches on that recorded type before saving and
 * clearing. Chit-chat repeats are limited by a per-day counter and a rolling list of recently used
 * ids, both persisted through the SavableHashtable overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Dialog : SavableHashtable
{
    /// <summary>
    /// Quest: Everything to do with having a quest at the moment, The available options will change depending on the quest state.
    /// </summary>
    public enum DialogTypes { ChitChat, Quest, Introduction, Conclusion, Delivery, Sell, Bank, Donate, Conversate, NeverMind, AskForReview };
    public enum Emotions { Angry, AngryStomp, Curious, Happy, HappyClap, HappyWave, Sad, Scared, Sleepy, Stubborn, Wave };

    #region Fields
    /// <summary>
    /// Type that HandleComplete acts on. HasDialog(type) sets it when the type exists, and Clear
    /// resets it to ChitChat. The id overload of SetDialog also resets it to ChitChat when a Quest
    /// or Conversate id is missing.
    /// </summary>
    private DialogTypes currentType;
    /// <summary>
    /// Which part of the conversation the id overload of SetDialog loaded; HandleComplete uses it
    /// to choose start, advance or cancel while the quest state is still Active.
    /// </summary>
    private DialogData.DialogDataTypes currentDataType;

    private DialogLine firstLine;
    private DialogLine currentLine;
    private NPC npc;

    /// <summary>
    /// All loaded dialogs keyed by type; a key exists only once an asset of that type has been
    /// added, which is what HasChitChat and HasDialog test.
    /// </summary>
    private Dictionary<DialogTypes, List<DialogData>> dialogs = new Dictionary<DialogTypes, List<DialogData>>();
    private List<DialogTypes> dialogOptions = new List<DialogTypes>();

    /// <summary>
    /// Type last requested through SetDialog, kept even when the chit-chat overload serves a
    /// Conclusion instead, unlike currentType.
    /// </summary>
    private DialogTypes dialogType;
    /// <summary>
    /// When false, a finished Delivery dialog leaves the Deliver objective untouched; Clear sets it
    /// back to true.
    /// </summary>
    private bool deliverObject = true;
    /// <summary>
    /// Reset to Active by Clear; when currentType is Quest, HandleComplete starts, advances or
    /// cancels the quest according to this value.
    /// </summary>
    private Quest.QuestStates questState = Quest.QuestStates.Active;
    private bool introduced = false;

    /// <summary>
    /// Chit-chats read today; restored from save only on the same day, and once it equals
    /// UniqueChitChatsPerDay a chit-chat request yields a Conclusion instead.
    /// </summary>
    private int chitChatCount = 0;
    /// <summary>
    /// Ids of recent chit-chats, oldest first, which are excluded from the next random pick.
    /// </summary>
    private List<string> lastUniqueChitChats = new List<string>();

    /// <summary>
    /// Save-format copy of lastUniqueChitChats, filled from save data by SetList and rebuilt by
    /// GetList.
    /// </summary>
    private ArrayList lastUniqueChitChatData = new ArrayList();
    private DialogData dialogData;

    #endregion

    #region Creation

    public Dialog(NPC _npc)
    {
        npc = _npc;
        // npc must be assigned first because LoadDialog reads its type to find the asset folder.
        LoadDialog();
    }

    #endregion

    #region Properties

    public DialogLine FirstLine
    {
        get { return firstLine; }
        set { firstLine = value; }
    }

    public DialogLine CurrentLine
    {
        get { return currentLine; }
        set { currentLine = value; }
    }

    public NPC NPC { get { return npc; } }

    public List<DialogTypes> DialogOptions { get { return dialogOptions; } }

    public DialogTypes DialogType { get { return dialogType; } }

    public bool DeliverObject
    {
        get { return deliverObject; }
        set { deliverObject = value; }
    }

    public Quest.QuestStates QuestState
    {
        get { return questState; }
        set { questState = value; }
    }

    public bool Introduced
    {
        get { return introduced; }
        set { introduced = value; }
    }

    public int ChitChatCount { get { return chitChatCount; } }

    public List<string> LastUniqueChitChats { get { return lastUniqueChitChats; } }

    /// <summary>
    /// Size of the no-repeat window: the number of chit-chats capped at 30, so 12 chit-chats give
    /// 12 and 50 give 30. Requires a ChitChat entry in dialogs.
    /// </summary>
    public int UniqueChitChatsOnARow { get { return dialogs[DialogTypes.ChitChat].Count < 30 ? dialogs[DialogTypes.ChitChat].Count : 30; } }

    /// <summary>
    /// Daily chit-chat quota: the chit-chat count capped at 5, with the same requirement of a
    /// ChitChat entry.
    /// </summary>
    public int UniqueChitChatsPerDay { get { return dialogs[DialogTypes.ChitChat].Count < 5 ? dialogs[DialogTypes.ChitChat].Count : 5; } }

    /// <summary>
    /// The currently active dialog
    /// </summary>
    public DialogData DialogData { get { return dialogData; } }

    public bool HasIntroduced { get { return introduced; } }

    public bool HasChitChat { get { return dialogs.ContainsKey(DialogTypes.ChitChat); } }

    public bool HasQuest { get { return Manager<QuestManager>.Instance.HasQuest(npc); } }

    public bool HasDelivery { get { return Manager<QuestManager>.Instance.HasObjective(Objective.ObjectiveTypes.Deliver, npc); } }

    public bool HasConversation { get { return Manager<QuestManager>.Instance.HasObjective(Objective.ObjectiveTypes.Conversate, npc); } }

    public bool CanSell { get { return npc.CanSell; } }

    public bool CanBank { get { return npc.npcType == NPC.NPCType.GeckoFemale; } }

    /// <summary>
    /// Donating needs both a Squirrel or Corgi NPC and at least one inventory object whose data
    /// reports it donatable to this NPC type.
    /// </summary>
    public bool CanDonate { get { return (npc.npcType == NPC.NPCType.Squirrel || npc.npcType == NPC.NPCType.Corgi)
        && Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.Find(i => i.Data.IsDonatable(npc.npcType)) != null; } }

    /// <summary>
    /// The quest manager's last requested quest, which is not looked up by this NPC.
    /// </summary>
    public Quest Quest { get { return Manager<QuestManager>.Instance.LastRequestedQuest; } }

    public bool IsQuestion { get { return currentLine != null && currentLine.LineType == DialogLine.DialogLineType.Question; } }

    #endregion

    #region Dialog

    /// <summary>
    /// Reads every asset under Data/Dialogs/&lt;npc type&gt; and splits each name on underscores. A
    /// three-part name is accepted as is, and a four-part name only when its first part names this
    /// NPC's type. The second part must be a DialogTypes name, the third becomes the dialog id, and
    /// an optional fourth is a theme. For Type_ChitChat_Weather_&lt;theme&gt;, the id is Weather,
    /// and the dialog is skipped unless the theme is Default or its theme event is active. Names
    /// failing these checks are logged and skipped.
    /// </summary>
    public void LoadDialog()
    {
        var dialogFolder = "Data/Dialogs/" + npc.npcType.ToString();

        foreach (TextAsset asset in Resources.LoadAll(dialogFolder))
        {
            var split = asset.name.Split('_');
            if (split.Length == 3 || (split.Length == 4 && Enum.IsDefined(typeof(NPC.NPCType), split[0]) && (NPC.NPCType)Enum.Parse(typeof(NPC.NPCType), split[0]) == npc.npcType))
            {
                if (Enum.IsDefined(typeof(DialogTypes), split[1]))
                {
                    var theme = HandleData.StringToEnum<ItemInformationData.Themes>(ItemInformationData.Themes.Default, split.Length > 3 ? split[3] : string.Empty);
                    if (split.Length > 3 && theme != ItemInformationData.Themes.Default && !Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive)
                    {
                        // Don't include dialog that are for a non-active theme
                        continue;
                    }

                    DialogTypes dialogType = (DialogTypes)Enum.Parse(typeof(DialogTypes), split[1]);
                    if (!dialogs.ContainsKey(dialogType))
                    {
                        dialogs.Add(dialogType, new List<DialogData>());
                    }

                    dialogs[dialogType].Add(new DialogData(split[2], asset, split.Length > 3 ? split[3] : string.Empty));
                }
                else
                {
                    Debug.LogError("Incorrect dialog type '" + split[1] + "' in filename '" + asset.name + "'");
                }
            }
            else
            {
                Debug.LogError("Incorrect filename '" + asset.name + "'");
            }
        }
    }

    /// <summary>
    /// Besides answering, records the type in currentType when present, which later decides what
    /// HandleComplete does; a missing type is logged as an error.
    /// </summary>
    public bool HasDialog(DialogTypes type)
    {
        if (dialogs.ContainsKey(type))
        {
            currentType = type;
        }
        else
        {
            Debug.LogError("Dialog of type '" + type + "' not found.");
        }

        return dialogs.ContainsKey(type);
    }

    /// <summary>
    /// Checks for a specific id without changing currentType or logging.
    /// </summary>
    public bool HasDialog(DialogTypes type, string dialogId)
    {
        return dialogs.ContainsKey(type) && dialogs[type].Find(d => d.Id == dialogId) != null;
    }

    /// <summary>
    /// Returns 0 when there are no chit-chats or today's quota is used up. HasChitChat is tested
    /// first, so the quota property is never read for a missing entry. Otherwise, the number of
    /// chit-chats not in the recent list is combined with the remaining quota through the Max
    /// extension.
    /// </summary>
    public int ChitChatsLeft
    {
        get
        {
            if (!HasChitChat || chitChatCount == UniqueChitChatsPerDay)
            {
                return 0;
            }
            else
            {
                var possibleChitChats = dialogs[DialogTypes.ChitChat].FindAll(d => !lastUniqueChitChats.Contains(d.Id));

                return (possibleChitChats.Count).Max(UniqueChitChatsPerDay - chitChatCount);
            }
        }
    }

    /// <summary>
    /// Starts a randomly chosen dialog of the given type and rewinds to its first line. A chit-chat
    /// request is served from Conclusion instead when the daily quota is used up or every chit-chat
    /// is in the recent list. Those fallbacks do not count toward the quota.
    /// </summary>
    public void SetDialog(DialogTypes type)
    {
        dialogType = type;
        if (type == DialogTypes.ChitChat && chitChatCount == UniqueChitChatsPerDay)
        {
            type = DialogTypes.Conclusion;
        }

        if (HasDialog(type))
        {
            if (type == DialogTypes.ChitChat)
            {
                // Trims the recent list so that, with the new pick added, it holds at most
                // UniqueChitChatsOnARow ids. With 12 chit-chats the window is 12, so 11 stay
                // excluded and one candidate remains.
                while (lastUniqueChitChats.Count >= UniqueChitChatsOnARow)
                {
                    lastUniqueChitChats.RemoveAt(0);
                }

                var possible = dialogs[type].FindAll(d => !lastUniqueChitChats.Contains(d.Id));

                if (possible.IsFilled())
                {
                    dialogData = possible.RandomEntry();
                    lastUniqueChitChats.Add(dialogData.Id);
                    // Only a chit-chat that was actually picked increments the daily count and is
                    // reported to analytics.
                    chitChatCount++;

                    Manager<AnalyticsManager>.Instance.ReadChitChat(dialogData.Id, npc.LocalizedDisplayName);
                    firstLine = dialogData.Load();
                }
                else
                {
                    // This fallback indexes Conclusion directly, so it relies on a Conclusion
                    // entry having been loaded.
                    type = DialogTypes.Conclusion;
                    dialogData = dialogs[type].RandomEntry();
                    firstLine = dialogData.Load();
                }
            }
            else
            {
                dialogData = dialogs[type].RandomEntry();
                firstLine = dialogData.Load();
            }

            // Lines are processed for this NPC before currentLine is rewound to the first line.
            firstLine.ProcessLine(npc);
            Reset();
        }
    }

    /// <summary>
    /// Starts a specific dialog by id, loading the conversation of the given data type and part
    /// index. A missing Delivery id falls back to the dialog with id Default. A missing Quest or
    /// Conversate id is logged and nothing is loaded, with currentType set to ChitChat so a later
    /// HandleComplete treats it as a chit-chat.
    /// </summary>
    public void SetDialog(DialogTypes type, string id, DialogData.DialogDataTypes dialogDataType = DialogData.DialogDataTypes.Dialog, int dialogIndex = 0)
    {
        dialogType = type;
        // HasDialog also records type in currentType, which HandleComplete dispatches on.
        if (HasDialog(type))
        {
            dialogData = dialogs[type].Find(d => d.Id == id);
            Manager<AnalyticsManager>.Instance.StartedDialogWith(npc.LocalizedDisplayName);

            if (dialogData == null)
            {
                switch (dialogType)
                {
                    // Default to standard dialog if no delivery is found (NPC has object they don't need)
                    case DialogTypes.Delivery:
                        dialogData = dialogs[type].Find(d => d.Id == "Default");
                        break;
                    case DialogTypes.Quest:
                    case DialogTypes.Conversate:
                        currentType = DialogTypes.ChitChat;

                        Debug.LogError("Dialog with ID '" + id + "' not found.");
                        return;
                }
            }

            // Stored for HandleComplete, which picks start, advance or cancel from it when the
            // quest state is still Active.
            currentDataType = dialogDataType;
            firstLine = dialogData.Load(dialogDataType, dialogIndex);
            firstLine.ProcessLine(npc);
            Reset();
        }
    }

    /// <summary>
    /// Rebuilds dialogOptions from scratch. In tutorial quest-only mode, only Quest can appear and
    /// the NPC counts as introduced. An unintroduced NPC offers only Introduction. A side NPC
    /// offers only AskForReview when a review is allowed, and the attempt is counted. Otherwise,
    /// the options are gathered in the final branch.
    /// </summary>
    public List<DialogTypes> UpdateDialogOptions()
    {
        dialogOptions.Clear();
        if (Manager<TutorialManager>.Instance.QuestDialogOnly)
        {
            // The Quest dialog option can appear even if the player has no quest and is in a tutorial.
            if (HasQuest)
            {
                dialogOptions.Add(DialogTypes.Quest);
            }

            introduced = true;
        }
        else if (!HasIntroduced)
        {
            HandleIntroduction();
        }
        else if (npc.Role == NPC.NPCRole.Side && Manager<DataManager>.Instance.CanReview)
        {
            dialogOptions.Add(DialogTypes.AskForReview);
            Manager<DataManager>.Instance.ReviewAttempts++;
        }
        else
        {
            // HasQuest queries the quest manager, so its result is read once and reused for both
            // branches.
            var hasQuest = HasQuest;

            // Always process the quest first if it hasn't started
            if (hasQuest && (Manager<QuestManager>.Instance.LastRequestedTree.StartImmediately ||
                            (Manager<QuestManager>.Instance.LastRequestedQuest != null && Manager<QuestManager>.Instance.LastRequestedQuest.Tutorial && ((int)Manager<QuestManager>.Instance.LastRequestedQuest.QuestState).IsPositive())))
            {
                // A quest that must start immediately, or a tutorial quest whose state casts to a
                // positive number, makes a single option the only choice. Delivery comes first,
                // then Conversate, then Quest. StartImmediately is cleared only when Quest is the
                // one offered.
                if (HasDelivery)
                {
                    dialogOptions.Add(DialogTypes.Delivery);
                }
                else if (HasConversation)
                {
                    dialogOptions.Add(DialogTypes.Conversate);
                }
                else
                {
                    dialogOptions.Add(DialogTypes.Quest);
                    Manager<QuestManager>.Instance.LastRequestedTree.StartImmediately = false;
                }
            }
            else
            {
                // Options are appended in display order. Delivery, Conversate and Quest exclude
                // each other in that priority, and Quest also needs the tutorial to allow quests.
                if (HasChitChat)
                {
                    dialogOptions.Add(DialogTypes.ChitChat);
                }

                if (HasDelivery)
                {
                    dialogOptions.Add(DialogTypes.Delivery);
                }
                else if (HasConversation)
                {
                    dialogOptions.Add(DialogTypes.Conversate);
                }
                else if (hasQuest && Manager<TutorialManager>.Instance.IsQuestAllowed)
                {
                    dialogOptions.Add(DialogTypes.Quest);
                }

                if (CanSell)
                {
                    dialogOptions.Add(DialogTypes.Sell);
                }

                if (CanBank)
                {
                    dialogOptions.Add(DialogTypes.Bank);
                }

                if (CanDonate)
                {
                    dialogOptions.Add(DialogTypes.Donate);
                }

                // Only show the never mind option if more than one option is available
                if (dialogOptions.Count > 1)
                {
                    // Never mind goes second, so ChitChat, Sell becomes ChitChat, NeverMind, Sell,
                    // while a single option stays alone.
                    dialogOptions.Insert(1, DialogTypes.NeverMind);
                }

                // In case no other options are available at the moment, onle the introduction dialog can be available
                else if (dialogOptions.IsEmpty())
                {
                    // With nothing else to offer, the NPC falls back to Introduction, which also
                    // marks it introduced.
                    HandleIntroduction();
                }
            }
        }

        return dialogOptions;
    }

    /// <summary>
    /// Introduction becomes only option, NPCs can have None (or never met the player yet). introduced is to make sure the NPC doesn't say hi again.
    /// </summary>
    private void HandleIntroduction()
    {
        dialogOptions.Add(DialogTypes.Introduction);
        introduced = true;

        // Handle conversation quite quickly because it CAN make you can't talk to someone again and that can soft lock you
        if (HasConversation)
        {
            // Takes the quest holding this NPC's Conversate objective and progresses each current
            // Conversate objective whose target is this NPC type and whose conversation type is
            // Introduction.
            var quest = Manager<QuestManager>.Instance.GetObjective(Objective.ObjectiveTypes.Conversate, npc).ActiveQuest;
            foreach (Objective objective in quest.CurrentObjectives)
            {
                if (objective.ObjectiveType == Objective.ObjectiveTypes.Conversate)
                {
                    var conversate = (ObjectiveConversate)objective;
                    if (conversate.Target == npc.npcType && conversate.ConversationType == ObjectiveConversate.ConversationTypes.Introduction)
                    {
                        conversate.HandleProgress();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the completion of the current dialog.
    /// </summary>
    public void HandleComplete()
    {
        // Dispatches on currentType, the type last recorded by HasDialog, not on dialogType.
        switch (currentType)
        {
            case DialogTypes.Introduction:
                Manager<AchievementsManager>.Instance.HandleIntroduceAchievement();
                Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Introduce, DailyChallengeObjective.UpdateTypes.Add, 1, npc);
                break;

            case DialogTypes.ChitChat:
                Manager<AchievementsManager>.Instance.HandleChitChatRead();
                Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.ChitChat, DailyChallengeObjective.UpdateTypes.Add, 1);
                break;

            case DialogTypes.Donate:
                // Unless the donate popup is in its cousin proposition state, the game is saved
                // and the popup opened for this NPC type. The method then returns early, so Clear
                // and StopInteraction are skipped and the dialog state is left as it was.
                if (CanDonate && ((DonatePopup)Manager<MenuManager>.Instance.Get<Popup>("DonatePopup")).DonateState != DonatePopup.DonateStates.CousinProposition)
                {
                    HandleData.SaveGame();
                    ((DonatePopup)Manager<MenuManager>.Instance.Get<Popup>("DonatePopup")).NPCType = npc.npcType;
                    Manager<MenuManager>.Instance.Set<Popup>("DonatePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                    return;
                }

                break;

            case DialogTypes.Conversate:
                Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Conversate, Objective.UpdateTypes.Progress, npc);
                break;

            case DialogTypes.Delivery:
                if (deliverObject)
                {
                    Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Deliver, Objective.UpdateTypes.Progress, npc);
                }

                break;

            case DialogTypes.Quest:
                // Start, Advance and Inactive map directly to start, advance and cancel. Active
                // defers to the loaded data type, where Incomplete triggers nothing.
                switch (questState)
                {
                    case Quest.QuestStates.Start:
                        Manager<QuestManager>.Instance.StartQuest();
                        break;

                    case Quest.QuestStates.Advance:
                        Manager<QuestManager>.Instance.AdvanceQuest();
                        break;

                    case Quest.QuestStates.Inactive:
                        Manager<QuestManager>.Instance.CancelQuest();
                        break;

                    case Quest.QuestStates.Active:
                        switch (currentDataType)
                        {
                            case DialogData.DialogDataTypes.Dialog:
                                Manager<QuestManager>.Instance.StartQuest();
                                break;

                            case DialogData.DialogDataTypes.Complete:
                                Manager<QuestManager>.Instance.AdvanceQuest();
                                break;

                            case DialogData.DialogDataTypes.Failed:
                                Manager<QuestManager>.Instance.CancelQuest();
                                break;
                        }

                        break;
                }

                break;

            case DialogTypes.AskForReview:
                Manager<DataManager>.Instance.LastReviewIndex = HandleData.NumberOfSessions;
                break;
        }

        // Every path except the donate popup saves, clears the dialog including its options, and
        // ends the NPC's interaction with the player.
        HandleData.SaveGame();

        Clear();
        npc.StopInteraction(Manager<GameManager>.Instance.Player.gameObject);
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Rewinds to the first line; after Clear this leaves currentLine null.
    /// </summary>
    public void Reset()
    {
        currentLine = firstLine;
    }

    /// <summary>
    /// Clears the dialog.
    /// </summary>
    /// <param name="clearOptions">If set to <c>true</c> this will clear the dialog options, so no history will be remembered.</param>
    public void Clear(bool clearOptions = true)
    {
        // Returns per-conversation flags to their defaults; dialogData, dialogType,
        // currentDataType and the chit-chat history are kept.
        firstLine = null;
        deliverObject = true;
        questState = Quest.QuestStates.Active;
        currentType = DialogTypes.ChitChat;

        if (clearOptions)
        {
            dialogOptions.Clear();
        }

        Reset();
    }

    #endregion

    #region Emotions

    /// <summary>
    /// Called at every new dialog line for the NPC if meant to do so
    /// </summary>
    /// <param name="dialogLine">Dialog line.</param>
    public void EmoteLine(DialogLine dialogLine)
    {
        // The player returns to idle and the NPC to talk before any emotion is queued, so each
        // line starts from these poses.
        Manager<GameManager>.Instance.Player.AnimationComponent.Current = "idle";
        Manager<GameManager>.Instance.Player.UpdateEmotionParticle();

        if (!string.IsNullOrEmpty(dialogLine.PlayerEmotion))
        {
            // The emotion coroutine is hosted on the GameManager instance and holds a reference to
            // the line it was started for.
            Manager<GameManager>.Instance.StartCoroutine(DelayedEmotion(true, dialogLine));
        }

        npc.AnimationComponent.Current = "talk";
        npc.UpdateFaceAnimation("talk");
        npc.UpdateEmotionParticle();

        if (!string.IsNullOrEmpty(dialogLine.NPCEmotion))
        {
            Manager<GameManager>.Instance.StartCoroutine(DelayedEmotion(false, dialogLine));
        }
    }

    /// <summary>
    /// Uses a delay since a smooth animation doesn't play otherwise
    /// </summary>
    /// <returns>The emotion animation.</returns>
    /// <param name="player">If set to <c>true</c>, play the emotion on the player.</param>
    /// <param name="dialogLine">Dialog line reference.</param>
    private IEnumerator DelayedEmotion(bool player, DialogLine dialogLine)
    {
        // The check that follows compares this line by reference with currentLine, so advancing to
        // any other line cancels the emotion.
        yield return new WaitForSeconds(0.1f);

        // Don't do the animation if the dialog has been skipped already
        if (currentLine != dialogLine || !Manager<MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled)
        {
            yield break;
        }

        if (player)
        {
            Manager<GameManager>.Instance.Player.StartEmotionAnimation(dialogLine.PlayerEmotion);
        }
        else
        {
            npc.StartEmotionAnimation(dialogLine.NPCEmotion);
        }
    }

    #endregion

    #region Implementation of SavableHashtable

    protected override void SetData()
    {
        // Introduced is always restored. The chit-chat count is restored only when the last load
        // was today, so on a new day it keeps its current value, which is zero for a freshly built
        // Dialog.
        introduced = HandleData.StringToBool(false, saveData.Get("Introduced"));
        if (TimeData.IsToday(HandleData.LastLoadDate))
        {
            chitChatCount = HandleData.StringToInt(0, saveData.Get("ChitChatCount"));
        }

        // SetList appends to lastUniqueChitChats without clearing it, and keeps the loaded
        // ArrayList for reuse by GetList.
        SetList(saveData.GetArrayList("LastUniqueChitChats"));
    }

    private void SetList(ArrayList _lastUniqueChitChatData)
    {
        lastUniqueChitChatData = _lastUniqueChitChatData;

        foreach (object id in lastUniqueChitChatData)
        {
            lastUniqueChitChats.Add(id.ToString());
        }
    }

    public override Hashtable GetData()
    {
        // SetIf writes each key only when its condition holds: Introduced only when true, the
        // count only when positive, and the recent list only when non-empty.
        saveData.SetIf("Introduced", introduced, introduced);
        saveData.SetIf("ChitChatCount", chitChatCount, chitChatCount > 0);
        saveData.SetIf("LastUniqueChitChats", GetList(), lastUniqueChitChats.IsFilled());

        return base.GetData();
    }

    private ArrayList GetList()
    {
        // The same ArrayList is cleared and refilled so it mirrors lastUniqueChitChats in order.
        lastUniqueChitChatData.Clear();

        for (int i = 0; i < lastUniqueChitChats.Count; i++)
        {
            lastUniqueChitChatData.Set(i, lastUniqueChitChats[i]);
        }

        return lastUniqueChitChatData;
    }

    #endregion
}
