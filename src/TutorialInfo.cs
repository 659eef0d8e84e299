using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tutorial steps of one quest objective (named by quest giver, dialog ID and objective
/// index), or, without a dialog ID, steps of the intro that run on their own. It runs the steps
/// in order and remembers the step reached, which is saved with the objective. An asset in
/// Resources/Managers/TutorialManager.
/// </summary>
public class TutorialInfo : SavableScriptableObject
{
	#region Fields
	[SerializeField] private NPC.NPCType questGiver;
	[SerializeField] private string dialogID = string.Empty;
	[SerializeField] private int objectiveIndex;
	/// <summary>
	/// Part of the intro tutorial: intro infos run one after the other on a new game, in the order
	/// of their asset names, and the intro ends when all are finished.
	/// </summary>
	[SerializeField] private bool intro;
	[SerializeField] private List<TutorialStep> steps = new List<TutorialStep>();

	private int stepIndex;
	private bool finished;
	private TutorialStep currentStep;
	private Entity currentTargetEntity;
	private List<string> noObjectIDs = new List<string>();
	#endregion

	#region Properties
	public NPC.NPCType QuestGiver { get { return questGiver; } }
	public string DialogID { get { return dialogID; } }
	public int ObjectiveIndex { get { return objectiveIndex; } }
	public bool Intro { get { return intro; } }
	public bool IsFinished { get { return finished; } }

	/// <summary>
	/// The running step; null before the steps start and after the last one.
	/// </summary>
	public TutorialStep CurrentStep { get { return currentStep; } }

	/// <summary>
	/// Where the running step leads the player; it follows a moving target.
	/// </summary>
	public Vector3 CurrentTarget { get { return currentStep != null ? currentStep.GetTarget(this) : Vector3.zero; } }

	public Vector3 PathFindCorrection { get { return currentStep != null ? currentStep.PathFindCorrection : Vector3.zero; } }

	public List<string> HideQuickInventoryObjectIDs { get { return currentStep != null ? currentStep.HideQuickInventoryObjectIDs : noObjectIDs; } }

	public bool ShowItems { get { return currentStep != null && currentStep.ShowItems; } }

	/// <summary>
	/// The entity the tutorial works with, such as the plant of the last completed step or a
	/// dropped fruit.
	/// </summary>
	public Entity CurrentTargetEntity { get { return currentTargetEntity; } set { currentTargetEntity = value; } }
	#endregion

	#region Steps
	/// <summary>
	/// Starts the steps: from the first one, or, with fromData, from the step reached in the saved
	/// game. Finished steps are not started again.
	/// </summary>
	public void StartObjectiveSteps(bool fromData)
	{
		if (finished)
			return;

		if (!fromData)
			stepIndex = 0;

		Manager<TutorialManager>.Instance.SetTutorialInfo(this);
		StartStep(fromData);
	}

	private void StartStep(bool fromData)
	{
		if (stepIndex >= steps.Count)
		{
			Finish();
			return;
		}

		currentStep = steps[stepIndex];
		Manager<TutorialManager>.Instance.Log(string.Format("Start step {0} of {1}: {2}", stepIndex, name, currentStep.name));
		currentStep.Begin(this, fromData);

		if (currentStep.CompleteCondition == TutorialStep.Condition.None)
			Manager<TutorialManager>.Instance.StartCoroutine(CompleteAfterDelay(currentStep));
	}

	private IEnumerator CompleteAfterDelay(TutorialStep step)
	{
		yield return new WaitForSeconds(step.Delay);

		if (currentStep == step)
			NextStep();
	}

	/// <summary>
	/// Moves on when the running step's condition matches the reported event. An entity among the
	/// event's values becomes the target entity for the following steps.
	/// </summary>
	public void CheckConditions(object[] conditions)
	{
		if (currentStep == null || !currentStep.IsMatch(conditions, this))
			return;

		foreach (object condition in conditions)
		{
			if (condition is Entity)
				currentTargetEntity = (Entity)condition;
		}

		NextStep();
	}

	private void NextStep()
	{
		currentStep.End();
		Manager<AnalyticsManager>.Instance.CompleteTutorialStep(name + "_" + currentStep.name);

		stepIndex++;
		StartStep(false);
	}

	/// <summary>
	/// Ends the running step and marks the steps as done, e.g. when the objective completes
	/// before the last step.
	/// </summary>
	public void Finish()
	{
		if (currentStep != null)
			currentStep.End();

		currentStep = null;
		stepIndex = steps.Count;
		finished = true;

		Manager<TutorialManager>.Instance.TutorialInfoFinished(this);
	}

	/// <summary>
	/// Back to the state of a new game.
	/// </summary>
	public void ResetSteps()
	{
		if (currentStep != null)
			currentStep.End();

		currentStep = null;
		stepIndex = 0;
		finished = false;
		currentTargetEntity = null;
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		stepIndex = HandleData.StringToInt(0, saveData.Get("Step"));
		finished = HandleData.StringToBool(false, saveData.Get("Finished"));
	}

	public override Hashtable GetData()
	{
		saveData.Set("Step", stepIndex);
		saveData.SetIf("Finished", finished, finished);

		return base.GetData();
	}
	#endregion
}
