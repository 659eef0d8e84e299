using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The talk with an NPC. It opens on the NPC's options (chit chat, quest, sell, bank...) as
/// answer buttons; a chosen option plays its dialog line by line (tap to go on), a question
/// shows its answers, and a picked answer plays its own lines before the dialog goes on after the
/// question. When the lines run out the dialog completes.
/// </summary>
public class DialogMenu : Menu
{
	#region Variables

	private Dialog dialog;
	private List<Dialog.DialogTypes> options = new List<Dialog.DialogTypes>();
	private List<AnswerButton> answerButtons = new List<AnswerButton>();

	/// <summary>
	/// The lines that come after the questions whose answers are playing, innermost last.
	/// </summary>
	private List<DialogLine> returnLines = new List<DialogLine>();

	private UILabel nameLabel;
	private UILabel textLabel;

	#endregion

	#region Properties

	public Dialog Dialog
	{
		get
		{
			return dialog;
		}
		set
		{
			dialog = value;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("DialogPanel", CachedTransform.FindChild("Anchor_Bottom/DialogPanel"));
		cachedTransforms.Add("Answers", cachedTransforms["DialogPanel"].FindChild("Answers"));
		cachedTransforms.Add("ContinueButton", cachedTransforms["DialogPanel"].FindChild("ContinueButton"));

		nameLabel = cachedTransforms["DialogPanel"].FindChild("Name").GetComponent<UILabel>();
		textLabel = cachedTransforms["DialogPanel"].FindChild("Text").GetComponent<UILabel>();

		answerButtons.AddRange(cachedTransforms["Answers"].GetComponentsInChildren<AnswerButton>(true));
		answerButtons.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		answerButtons.HandleAction(b => b.InitializeBase());
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Opens on the NPC's options; with a single option it is played at once.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		returnLines.Clear();
		dialog.Clear();
		nameLabel.text = dialog.NPC.LocalizedDisplayName;

		options = new List<Dialog.DialogTypes>(dialog.UpdateDialogOptions());

		if (options.Count == 1)
		{
			SelectOption(options[0]);
		}
		else
		{
			ShowOptions();
		}
	}

	private void ShowOptions()
	{
		textLabel.text = string.Empty;
		cachedTransforms["ContinueButton"].gameObject.SetActive(false);

		for (int i = 0; i < answerButtons.Count; i++)
		{
			if (i < options.Count)
			{
				answerButtons[i].Enable();
				answerButtons[i].UpdateAnswer(i, options[i], null, true);
			}
			else
			{
				answerButtons[i].Disable();
			}
		}
	}

	#endregion

	#region Dialog

	/// <summary>
	/// An answer button: an option while no line shows, otherwise an answer of the question shown.
	/// </summary>
	public void SelectAnswer(int index)
	{
		DialogQuestionLine question = dialog.CurrentLine as DialogQuestionLine;

		if (dialog.CurrentLine == null)
		{
			if (index >= 0 && index < options.Count)
			{
				SelectOption(options[index]);
			}

			return;
		}

		if (question == null || index < 0 || index >= question.Answers.Length)
		{
			return;
		}

		DialogAnswerLine answer = question.Answers[index];

		HandleAnswer(answer.AnswerType);

		if (question.NextLine != null)
		{
			returnLines.Add(question.NextLine);
		}

		UpdateDialog(answer.NextLine);
	}

	/// <summary>
	/// The tap that moves on to the next line.
	/// </summary>
	public void Continue()
	{
		if (dialog.CurrentLine != null && !dialog.IsQuestion)
		{
			UpdateDialog(dialog.CurrentLine.NextLine);
		}
	}

	/// <summary>
	/// Shows the line; a null line goes back to the line after the last question answered, or
	/// completes the dialog when there is none.
	/// </summary>
	public void UpdateDialog(DialogLine line)
	{
		if (line == null && returnLines.IsFilled())
		{
			line = returnLines.Last();
			returnLines.Remove(line);
		}

		dialog.CurrentLine = line;

		if (line == null)
		{
			answerButtons.HandleAction(b => b.Disable());
			dialog.HandleComplete();
			return;
		}

		textLabel.text = line.Text;
		dialog.EmoteLine(line);

		DialogQuestionLine question = line as DialogQuestionLine;

		cachedTransforms["ContinueButton"].gameObject.SetActive(question == null);

		for (int i = 0; i < answerButtons.Count; i++)
		{
			answerButtons[i].UpdateAnswer(i, question != null && i < question.Answers.Length ? question.Answers[i] : null);
		}
	}

	/// <summary>
	/// Plays the option's dialog. Bank, Sell (the stock market) and Donate open their popups first
	/// (the bank's dialog follows when its popup closes); never mind ends the talk.
	/// </summary>
	private void SelectOption(Dialog.DialogTypes option)
	{
		NPC npc = dialog.NPC;

		answerButtons.HandleAction(b => b.Disable());

		switch (option)
		{
		case Dialog.DialogTypes.NeverMind:
			dialog.Clear();
			npc.StopInteraction(Manager<GameManager>.Instance.Player.gameObject);
			return;

		case Dialog.DialogTypes.Bank:
			Manager<MenuManager>.Instance.Set<Popup>("BankPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			return;

		case Dialog.DialogTypes.Sell:
			Manager<MenuManager>.Instance.Set<Popup>("StockMarketPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			dialog.SetDialog(option);
			break;

		case Dialog.DialogTypes.Donate:
			((DonatePopup)Manager<MenuManager>.Instance.Get<Popup>("DonatePopup")).NPCType = npc.npcType;
			dialog.SetDialog(option);
			break;

		case Dialog.DialogTypes.Quest:
			Quest quest = Manager<QuestManager>.Instance.LastRequestedQuest;
			DialogData.DialogDataTypes dataType = quest.QuestState == Quest.QuestStates.Active ? (quest.ObjectiveComplete ? DialogData.DialogDataTypes.Complete : DialogData.DialogDataTypes.Incomplete) : DialogData.DialogDataTypes.Dialog;
			dialog.SetDialog(option, quest.DialogID, dataType, dataType == DialogData.DialogDataTypes.Dialog ? 0 : quest.CurrentPart);
			break;

		case Dialog.DialogTypes.Delivery:
			dialog.SetDialog(option, GetObjectiveID(Objective.ObjectiveTypes.Deliver, npc) ?? "Default");
			break;

		case Dialog.DialogTypes.Conversate:
			dialog.SetDialog(option, GetObjectiveID(Objective.ObjectiveTypes.Conversate, npc));
			break;

		default:
			dialog.SetDialog(option);
			break;
		}

		UpdateDialog(dialog.FirstLine);
	}

	/// <summary>
	/// The id of the NPC's current objective of the type, which names its dialog.
	/// </summary>
	private string GetObjectiveID(Objective.ObjectiveTypes objectiveType, NPC npc)
	{
		QuestTree questTree = Manager<QuestManager>.Instance.GetObjective(objectiveType, npc);

		if (questTree == null || questTree.ActiveQuest == null)
		{
			return null;
		}

		Objective objective = questTree.ActiveQuest.CurrentObjectives.Find(o => o.ObjectiveType == objectiveType && !o.Complete);

		return objective != null ? objective.ObjectiveID : null;
	}

	/// <summary>
	/// What picking the answer decides for the dialog's completion.
	/// </summary>
	private void HandleAnswer(DialogAnswerLine.AnswerTypes answerType)
	{
		switch (answerType)
		{
		case DialogAnswerLine.AnswerTypes.StartQuest:
			dialog.QuestState = Quest.QuestStates.Start;
			break;
		case DialogAnswerLine.AnswerTypes.DeclineQuest:
			// New is left alone on completion, so nothing starts.
			dialog.QuestState = Quest.QuestStates.New;
			break;
		case DialogAnswerLine.AnswerTypes.AdvanceQuest:
			dialog.QuestState = Quest.QuestStates.Advance;
			break;
		case DialogAnswerLine.AnswerTypes.ContinueQuest:
			dialog.QuestState = Quest.QuestStates.Active;
			break;
		case DialogAnswerLine.AnswerTypes.CancelQuest:
			dialog.QuestState = Quest.QuestStates.Inactive;
			break;
		case DialogAnswerLine.AnswerTypes.Deliver:
			dialog.DeliverObject = true;
			break;
		case DialogAnswerLine.AnswerTypes.CancelDelivery:
			dialog.DeliverObject = false;
			break;
		case DialogAnswerLine.AnswerTypes.Male:
			Manager<DataManager>.Instance.PlayerData.Gender = PlayerData.Genders.Male;
			break;
		case DialogAnswerLine.AnswerTypes.Female:
			Manager<DataManager>.Instance.PlayerData.Gender = PlayerData.Genders.Female;
			break;
		}
	}

	#endregion
}
