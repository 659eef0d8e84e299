using System;
using UnityEngine;

/// <summary>
/// A tutorial step part that points the tutorial arrow at something while the step runs.
/// </summary>
[Serializable]
public class TutorialStepPartArrow
{
	#region Enums
	/// <summary>
	/// What the arrow points at: the player, an NPC (by type name), the step's target position,
	/// the floater of the selected item, the hole dug last, or the step's target entity (such as a
	/// dropped fruit).
	/// </summary>
	public enum TutorialArrowType
	{
		Player,
		NPC,
		TargetPosition,
		SelectedItemFloater,
		LastBuriedHole,
		TargetEntity
	}
	#endregion

	#region Fields
	[SerializeField] private TutorialArrowType arrowType;
	[SerializeField] private string targetID = string.Empty;
	[SerializeField] private string preferedFloaterID = string.Empty;
	[SerializeField] private bool checkGroundType;
	[SerializeField] private WorldData.GroundType groundType = WorldData.GroundType.GRASS;

	private TutorialFloater floater;
	#endregion

	#region Methods
	/// <summary>
	/// Shows the arrow over the target; nothing is shown when the target does not exist (yet).
	/// </summary>
	public void Show(TutorialInfo tutorialInfo)
	{
		Hide();

		Entity entity = GetEntity(tutorialInfo);
		if (entity == null)
			return;

		Vector3 position = arrowType == TutorialArrowType.TargetPosition ? tutorialInfo.CurrentTarget : entity.CachedTransform.position;
		floater = Manager<MenuManager>.Instance.FloaterObjects.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIAL_ARROW", entity, position) as TutorialFloater;

		if (floater != null)
			floater.SetTutorialData(arrowType, preferedFloaterID, checkGroundType, groundType);
	}

	public void Hide()
	{
		if (floater != null)
			Manager<MenuManager>.Instance.FloaterObjects.Remove(floater);

		floater = null;
	}

	private Entity GetEntity(TutorialInfo tutorialInfo)
	{
		switch (arrowType)
		{
			case TutorialArrowType.NPC: return Manager<GameManager>.Instance.GetNPC(targetID);
			case TutorialArrowType.LastBuriedHole: return Manager<TutorialManager>.Instance.LastBuriedHole;
			case TutorialArrowType.TargetEntity: return tutorialInfo.CurrentTargetEntity;
			default: return Manager<GameManager>.Instance.Player;
		}
	}
	#endregion
}
