using System;
using UnityEngine;

/// <summary>
/// The completion condition of a tutorial step that waits for a player action: the kind of
/// action and, optionally, the object it is done with and the tile it is done on.
/// </summary>
[Serializable]
public class TutorialStepCompleteConditionAction
{
	#region Enums
	public enum ActionTypes
	{
		PickingUp,
		Dropping,
		Digging,
		Ploughing,
		Farming,
		Harvesting
	}
	#endregion

	#region Fields
	[SerializeField] private ActionTypes actionType;
	/// <summary>
	/// Empty matches any object; otherwise an entity argument with this ID or a string argument
	/// equal to it must be passed.
	/// </summary>
	[SerializeField] private string id = string.Empty;
	/// <summary>
	/// When set, a position argument must lie on the tile of the step's current target.
	/// </summary>
	[SerializeField] private bool checkTarget;
	#endregion

	#region Methods
	/// <summary>
	/// The arguments are those given to TutorialManager.CheckConditions after the condition:
	/// the action type first, then whatever the action passes (entities, IDs, positions).
	/// </summary>
	public bool IsMatch(object[] arguments, Vector3 target)
	{
		if (arguments.Length < 2 || !(arguments[1] is ActionTypes) || (ActionTypes)arguments[1] != actionType)
			return false;

		bool idMatch = string.IsNullOrEmpty(id);
		bool targetMatch = !checkTarget;

		for (int i = 2; i < arguments.Length; i++)
		{
			Entity entity = arguments[i] as Entity;
			if (entity != null && entity.ID == id)
				idMatch = true;
			else if (arguments[i] is string && (string)arguments[i] == id)
				idMatch = true;
			else if (arguments[i] is Vector3 && TutorialStep.IsSameTile((Vector3)arguments[i], target))
				targetMatch = true;
		}

		return idMatch && targetMatch;
	}
	#endregion
}
