/*
 * Plants a crop from a held item. After a sowing animation aimed at the item system's target
 * position, Handle creates the crop named by the item's stage on that tile's farm data and takes
 * the item out of the quick inventory. It then updates the quest and daily-challenge farming
 * objectives and disposes of the item. Finally it refreshes the player's interaction, plays a
 * sound and informs the tutorial.
 */
using UnityEngine;

public class ActionFarming : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		animation = "sow";
		length = character.AnimationComponent.Length(animation) * 0.575f;
		updateMixing = false;
		character.LookAtPoint(Manager<GameManager>.Instance.ItemSystem.TargetPosition);
	}

	public override void Handle()
	{
		// The tile comes from ItemSystem.TargetPosition, not from the action's own targetPosition.
		FarmData farmData = Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z)];
		farmData.CreateCrop(targetEntity.Item.CurrentStage.WorldData.PlantCreatedID, Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z));
		Manager<MenuManager>.Instance.QuickInventory.RemoveItem(targetEntity.Item);
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Farm, Objective.UpdateTypes.Add, targetEntity.Item);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Farm, DailyChallengeObjective.UpdateTypes.Add, 1, targetEntity.Item);
		// A quest item is decremented by one through the item system. A quick-purchasable item is
		// kept. Any other item is removed entirely.
		if (targetEntity.Item.CurrentStage.InventoryData.QuestActionAllowed(Character.Actions.Farming))
		{
			Manager<GameManager>.Instance.ItemSystem.RemoveQuestItem(targetEntity.Item.ID, 1, Character.Actions.Farming);
		}
		else if (!targetEntity.Item.IsQuickPurchasable)
		{
			targetEntity.Item.RemoveObject(true);
		}
		((Player)character).UpdateInteraction();
		Manager<AudioManager>.Instance.Play("crop-seed");
		// The tutorial gets the tile's rounded x and z, with the terrain height at that tile as y.
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Farming, targetEntity.Item, new Vector3(Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Manager<GameManager>.Instance.ExteriorWorldData.GetHeight(Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.x), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z)), Mathf.RoundToInt(Manager<GameManager>.Instance.ItemSystem.TargetPosition.z)));
		base.Handle();
	}
}
