using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One step of a tutorial: what the player may do meanwhile, the parts shown while it runs (text,
/// arrows, actions on the game) and the condition that completes it. An asset in Resources,
/// named by path in a TutorialInfo.
/// </summary>
public class TutorialStep : ScriptableObject
{
	#region Enums
	/// <summary>
	/// The events the game reports to TutorialManager.CheckConditions; None completes the step as
	/// soon as its parts were shown (after its delay).
	/// </summary>
	public enum Condition
	{
		None,
		ClickOn,
		SelectTile,
		Action,
		SelectItem,
		OpenInventory,
		OpenCatalogueTab,
		PurchasedItem,
		OpenCredits,
		FinishedTalking,
		ProgressObjective,
		EvolvePlant,
		QuickInventoryOpened,
		QuickInventoryClosed,
		OnQuickEquipmentOpened,
		OnQuickEquipmentClosed,
		OpenToolMode,
		CloseToolMode,
		ToolModeSwitchedItem,
		DropItemToolMode
	}
	#endregion

	#region Fields
	[SerializeField] private Condition completeCondition = Condition.None;
	/// <summary>
	/// Empty matches any value; otherwise one argument of the reported event must be this value
	/// (an ID, an NPC type, a category).
	/// </summary>
	[SerializeField] private string conditionID = string.Empty;
	[SerializeField] private TutorialStepCompleteConditionAction action = new TutorialStepCompleteConditionAction();
	[SerializeField] private float delay;

	/// <summary>
	/// What CurrentTarget points at: the step's position, or the position of the arrow target.
	/// </summary>
	[SerializeField] private TutorialStepPartArrow.TutorialArrowType targetType = TutorialStepPartArrow.TutorialArrowType.TargetPosition;
	[SerializeField] private string targetID = string.Empty;
	[SerializeField] private Vector3 targetPosition;
	[SerializeField] private Vector3 pathFindCorrection;

	[SerializeField] private List<Entity.Properties> properties = new List<Entity.Properties>();
	[SerializeField] private List<string> allowedItemIDs = new List<string>();
	[SerializeField] private List<ItemEquipmentData.Actions> allowedActions = new List<ItemEquipmentData.Actions>();
	[SerializeField] private List<string> hideQuickInventoryObjectIDs = new List<string>();
	[SerializeField] private bool showItems;

	[SerializeField] private List<TutorialStepPartTextBox> textBoxes = new List<TutorialStepPartTextBox>();
	[SerializeField] private List<TutorialStepPartArrow> arrows = new List<TutorialStepPartArrow>();
	[SerializeField] private List<TutorialStepExecutePart> executeParts = new List<TutorialStepExecutePart>();
	#endregion

	#region Properties
	public Condition CompleteCondition { get { return completeCondition; } }
	public float Delay { get { return delay; } }
	public Vector3 PathFindCorrection { get { return pathFindCorrection; } }

	/// <summary>
	/// During the intro tutorial only entities with these properties can be used.
	/// </summary>
	public List<Entity.Properties> Properties { get { return properties; } }

	/// <summary>
	/// Items that can be used during the step; empty allows all.
	/// </summary>
	public List<string> AllowedItemIDs { get { return allowedItemIDs; } }

	/// <summary>
	/// Equipment actions that show their floater during the step; empty allows all.
	/// </summary>
	public List<ItemEquipmentData.Actions> AllowedActions { get { return allowedActions; } }

	/// <summary>
	/// When filled, the quick inventory keeps only these objects during the step.
	/// </summary>
	public List<string> HideQuickInventoryObjectIDs { get { return hideQuickInventoryObjectIDs; } }

	/// <summary>
	/// Whether the quick inventory offers shop items during the step.
	/// </summary>
	public bool ShowItems { get { return showItems; } }
	#endregion

	#region Methods
	/// <summary>
	/// The world position the step leads the player to.
	/// </summary>
	public Vector3 GetTarget(TutorialInfo tutorialInfo)
	{
		Entity entity = null;

		switch (targetType)
		{
			case TutorialStepPartArrow.TutorialArrowType.NPC: entity = Manager<GameManager>.Instance.GetNPC(targetID); break;
			case TutorialStepPartArrow.TutorialArrowType.LastBuriedHole: entity = Manager<TutorialManager>.Instance.LastBuriedHole; break;
			case TutorialStepPartArrow.TutorialArrowType.TargetEntity: entity = tutorialInfo.CurrentTargetEntity; break;
			case TutorialStepPartArrow.TutorialArrowType.Player:
			case TutorialStepPartArrow.TutorialArrowType.SelectedItemFloater: entity = Manager<GameManager>.Instance.Player; break;
		}

		return entity != null ? entity.CachedTransform.position : targetPosition;
	}

	/// <summary>
	/// Shows the step's text and arrows and runs its execute parts.
	/// </summary>
	public void Begin(TutorialInfo tutorialInfo, bool fromData)
	{
		executeParts.HandleAction(p => p != null, p => p.Execute(fromData));
		textBoxes.HandleAction(t => t.Show());
		arrows.HandleAction(a => a.Show(tutorialInfo));
	}

	public void End()
	{
		arrows.HandleAction(a => a.Hide());
	}

	/// <summary>
	/// Whether a reported event completes the step. The first argument is the condition, the rest
	/// are the event's values.
	/// </summary>
	public bool IsMatch(object[] arguments, TutorialInfo tutorialInfo)
	{
		if (completeCondition == Condition.None || arguments.Length == 0 || !(arguments[0] is Condition) || (Condition)arguments[0] != completeCondition)
			return false;

		switch (completeCondition)
		{
			case Condition.Action:
				return action.IsMatch(arguments, tutorialInfo.CurrentTarget);

			case Condition.ClickOn:
				return true;

			case Condition.SelectTile:
				return arguments.Length > 1 && arguments[1] is Vector3 && IsSameTile((Vector3)arguments[1], tutorialInfo.CurrentTarget);

			case Condition.SelectItem:
				// The last value is 0 when the item was selected and 1 when it was deselected.
				return IsValueMatch(arguments) && arguments.Length > 2 && arguments[2] is int && (int)arguments[2] == 0;

			case Condition.ProgressObjective:
				Objective objective = arguments.Length > 1 ? arguments[1] as Objective : null;
				return objective != null && objective.Complete && objective.TutorialInfo == tutorialInfo;

			default:
				return IsValueMatch(arguments);
		}
	}

	private bool IsValueMatch(object[] arguments)
	{
		if (string.IsNullOrEmpty(conditionID))
			return true;

		for (int i = 1; i < arguments.Length; i++)
		{
			Entity entity = arguments[i] as Entity;
			if ((entity != null && entity.ID == conditionID) || (arguments[i] != null && arguments[i].ToString() == conditionID))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Positions are compared by their grid tile (rounded x and z).
	/// </summary>
	public static bool IsSameTile(Vector3 a, Vector3 b)
	{
		return Mathf.RoundToInt(a.x) == Mathf.RoundToInt(b.x) && Mathf.RoundToInt(a.z) == Mathf.RoundToInt(b.z);
	}
	#endregion
}
