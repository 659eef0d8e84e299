using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs the tutorials: the intro tutorial of a new game and the tutorial quests after it. While a
/// tutorial runs, the running TutorialInfo's step decides what the player may use, and the game
/// reports its events through CheckConditions to complete the steps.
/// </summary>
public class TutorialManager : Manager<TutorialManager>
{
	#region Fields
	/// <summary>
	/// Filled from Resources/Managers/TutorialManager when the inspector list is empty.
	/// </summary>
	[SerializeField] private List<TutorialInfo> tutorialInfos = new List<TutorialInfo>();
	[SerializeField] private bool debugMode;

	private bool introTutorial;
	private bool tutorialCompleted = true;
	private Quest currentTutorialQuest;
	private TutorialInfo tutorialInfo;
	private TutorialInfo emptyTutorialInfo;
	private Hole lastBuriedHole;
	private List<Entity.Properties> noProperties = new List<Entity.Properties>();
	#endregion

	#region Properties
	/// <summary>
	/// True from the start of a new game until every intro tutorial is finished. Nothing is saved
	/// meanwhile.
	/// </summary>
	public bool IntroTutorial { get { return introTutorial; } }

	/// <summary>
	/// The intro or a tutorial quest runs.
	/// </summary>
	public bool TutorialChainActive { get { return introTutorial || currentTutorialQuest != null; } }

	public bool TutorialCompleted { get { return tutorialCompleted; } }

	/// <summary>
	/// Tutorial steps run or a tutorial quest is started, so the tutorial's limits apply.
	/// </summary>
	public bool IsTutorialActive { get { return tutorialInfo != null || currentTutorialQuest != null; } }

	/// <summary>
	/// The running steps; between steps an empty info without limits.
	/// </summary>
	public TutorialInfo TutorialInfo
	{
		get
		{
			if (tutorialInfo != null)
				return tutorialInfo;

			if (emptyTutorialInfo == null)
				emptyTutorialInfo = (TutorialInfo)ScriptableObject.CreateInstance(typeof(TutorialInfo));

			return emptyTutorialInfo;
		}
	}

	public Quest CurrentTutorialQuest { get { return currentTutorialQuest; } }

	/// <summary>
	/// The entity properties the running step allows.
	/// </summary>
	public List<Entity.Properties> CurrentProperties { get { return tutorialInfo != null && tutorialInfo.CurrentStep != null ? tutorialInfo.CurrentStep.Properties : noProperties; } }

	/// <summary>
	/// During the intro NPCs only talk about their quest.
	/// </summary>
	public bool QuestDialogOnly { get { return introTutorial; } }

	/// <summary>
	/// Other quests are not offered while tutorial steps run.
	/// </summary>
	public bool IsQuestAllowed { get { return tutorialInfo == null; } }

	public Hole LastBuriedHole { get { return lastBuriedHole; } set { lastBuriedHole = value; } }
	#endregion

	#region Initialization
	public override void Initialize()
	{
		base.Initialize();

		if (tutorialInfos.IsEmpty())
			tutorialInfos.AddRange(Resources.LoadAll<TutorialInfo>("Managers/TutorialManager"));
	}

	/// <summary>
	/// Starts the intro tutorial when the game starts one; it begins once the world is loaded.
	/// </summary>
	public override void NewGame()
	{
		base.NewGame();

		tutorialInfos.HandleAction(t => t.ResetSteps());
		tutorialInfo = null;
		currentTutorialQuest = null;
		introTutorial = Manager<GameManager>.Instance.StartTutorial;
		tutorialCompleted = !introTutorial;

		if (introTutorial)
			StartCoroutine(StartIntroTutorial());
	}

	private IEnumerator StartIntroTutorial()
	{
		while (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME)
			yield return null;

		Log("Start intro tutorial");
		StartNextIntroTutorial();
	}

	/// <summary>
	/// Runs the next unfinished intro info: a quest-bound one starts its quest, so its objective
	/// starts the steps; one without a quest (or whose quest is missing) starts its steps at once.
	/// With none left the intro ends.
	/// </summary>
	private void StartNextIntroTutorial()
	{
		TutorialInfo nextInfo = tutorialInfos.Find(t => t.Intro && !t.IsFinished);

		if (nextInfo == null)
		{
			EndIntroTutorial();
			return;
		}

		QuestTree questTree = string.IsNullOrEmpty(nextInfo.DialogID) ? null : Manager<QuestManager>.Instance.QuestTrees.Find(t => t.QuestGiver == nextInfo.QuestGiver);
		Quest quest = questTree != null ? questTree.Quests.Find(q => q.DialogID == nextInfo.DialogID) : null;

		if (quest != null && quest.Complete)
		{
			nextInfo.Finish();
		}
		else if (quest != null)
		{
			Manager<QuestManager>.Instance.LastRequestedTree = questTree;
			Manager<QuestManager>.Instance.LastRequestedQuest = quest;
			Manager<QuestManager>.Instance.StartQuest();
		}
		else
		{
			nextInfo.StartObjectiveSteps(false);
		}
	}

	/// <summary>
	/// The intro is over: the limits end, the NPCs come out, quests are offered and the game is
	/// saved for the first time.
	/// </summary>
	private void EndIntroTutorial()
	{
		introTutorial = false;
		tutorialCompleted = true;
		Log("Intro tutorial completed");

		Manager<MenuManager>.Instance.InGameMenu.TextBar.Disable();
		Manager<AnalyticsManager>.Instance.CompleteTutorialStep("IntroTutorial");
		Manager<GameManager>.Instance.UpdateNPCs();
		Manager<QuestManager>.Instance.HandleNewQuestsCheck();

		HandleData.SaveGame();
	}
	#endregion

	#region Tutorial Quests
	/// <summary>
	/// Called by the QuestManager before a tutorial quest's objectives activate: each objective
	/// gets its tutorial info, so activating it starts the steps.
	/// </summary>
	public void StartTutorialQuest(Quest quest)
	{
		currentTutorialQuest = quest;

		QuestTree questTree = Manager<QuestManager>.Instance.QuestTrees.Find(t => t.Quests.Contains(quest));
		foreach (TutorialInfo info in tutorialInfos.FindAll(t => t.DialogID == quest.DialogID && questTree != null && t.QuestGiver == questTree.QuestGiver))
		{
			if (info.ObjectiveIndex < quest.Objectives.Count)
				quest.Objectives[info.ObjectiveIndex].TutorialInfo = info;
		}
	}

	/// <summary>
	/// Called by the QuestManager when a tutorial quest is handed in; during the intro the next
	/// intro part starts.
	/// </summary>
	public void TutorialQuestCompleted(Quest quest)
	{
		if (quest != currentTutorialQuest)
			return;

		currentTutorialQuest = null;
		tutorialInfo = null;

		if (introTutorial)
			StartNextIntroTutorial();
	}

	public Quest ActiveTutorialQuest()
	{
		return currentTutorialQuest != null && !currentTutorialQuest.Complete ? currentTutorialQuest : null;
	}

	/// <summary>
	/// A completed objective ends its tutorial steps.
	/// </summary>
	public void ObjectiveCompleted(Objective objective)
	{
		if (objective.TutorialInfo != null && !objective.TutorialInfo.IsFinished)
			objective.TutorialInfo.Finish();
	}
	#endregion

	#region Steps
	public void SetTutorialInfo(TutorialInfo info)
	{
		tutorialInfo = info;
	}

	/// <summary>
	/// An intro info without a quest leads straight on to the next intro part.
	/// </summary>
	public void TutorialInfoFinished(TutorialInfo info)
	{
		if (tutorialInfo == info)
			tutorialInfo = null;

		// A quest's tutorial steps are over: their text goes away, as the intro's does at its end.
		if (!info.Intro)
			Manager<MenuManager>.Instance.InGameMenu.TextBar.Disable();

		if (introTutorial && info.Intro && (string.IsNullOrEmpty(info.DialogID) || currentTutorialQuest == null))
			StartNextIntroTutorial();
	}

	/// <summary>
	/// The game reports an event: the condition first (TutorialStep.Condition), then its values.
	/// </summary>
	public void CheckConditions(params object[] conditions)
	{
		if (tutorialInfo == null)
			return;

		Log("CheckConditions " + string.Join(", ", conditions.Select(c => c == null ? "null" : c.ToString()).ToArray()));
		tutorialInfo.CheckConditions(conditions);
	}

	/// <summary>
	/// A dropped fruit becomes the tutorial's target entity.
	/// </summary>
	public void FruitDropped(Item fruit)
	{
		if (tutorialInfo != null)
			tutorialInfo.CurrentTargetEntity = fruit;
	}

	public bool IsItemAllowed(Item item)
	{
		return tutorialInfo == null || tutorialInfo.CurrentStep == null || tutorialInfo.CurrentStep.AllowedItemIDs.IsEmpty() || tutorialInfo.CurrentStep.AllowedItemIDs.Contains(item.ID);
	}

	/// <summary>
	/// While a step shows shop items and names the objects to keep, only those are offered.
	/// </summary>
	public bool ShowItem(Item item)
	{
		return !IsTutorialActive || !TutorialInfo.ShowItems || TutorialInfo.HideQuickInventoryObjectIDs.IsEmpty() || TutorialInfo.HideQuickInventoryObjectIDs.Contains(item.ID);
	}

	public bool IsEquipmentFloaterAllowed(ItemEquipmentData.Actions action)
	{
		return tutorialInfo == null || tutorialInfo.CurrentStep == null || tutorialInfo.CurrentStep.AllowedActions.IsEmpty() || tutorialInfo.CurrentStep.AllowedActions.Contains(action);
	}

	/// <summary>
	/// Unequipping (null) is always allowed.
	/// </summary>
	public bool CanUseItemForThisPart(Item item)
	{
		return item == null || IsItemAllowed(item);
	}

	public void Log(string message)
	{
		if (debugMode || BuildProfile.Instance.HandleDebugging)
			Debug.Log("[TutorialManager] " + message);
	}
	#endregion

	#region SaveData
	/// <summary>
	/// Saves which intro parts are finished; the steps of quest objectives are saved with the
	/// objectives.
	/// </summary>
	public override void GetData(Hashtable data)
	{
		Manager<TutorialManager>.saveData.Set("TutorialCompleted", tutorialCompleted);
		Manager<TutorialManager>.saveData.Set("Finished", new ArrayList(tutorialInfos.FindAll(t => t.IsFinished).Select(t => t.name).ToList()));
		base.GetData(data);
	}

	/// <summary>
	/// A save is only written after the intro, so a loaded game never runs it.
	/// </summary>
	protected override void SetData()
	{
		introTutorial = false;
		tutorialCompleted = HandleData.StringToBool(true, Manager<TutorialManager>.saveData.Get("TutorialCompleted"));

		ArrayList finished = Manager<TutorialManager>.saveData.GetArrayList("Finished");
		tutorialInfos.HandleAction(t => finished.Contains(t.name) && !t.IsFinished, t => t.Finish());
	}
	#endregion
}
