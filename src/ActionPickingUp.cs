/*
 * Picks up an item entity into storage after a shortened pick-up animation facing it. Handle
 * removes the entity from the player's colliding entities and counts garbage toward an
 * achievement. For a spawned shell it also records the find and the local leaderboard length, and
 * shows the collectable popup. It then stores the item and clears the entity's World3D link.
 */
using UnityEngine;

public class ActionPickingUp : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		animation = "pickupitem";
		length = character.AnimationComponent.Length(animation) * 0.33f;
		updateMixing = false;
		character.LookAtPoint(targetEntity.CachedTransform.position);
	}

	public override void Handle()
	{
		if (targetEntity != null)
		{
			((Player)character).CollidingEntities.SafelyRemove(targetEntity);
			if (targetEntity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Garbage)
			{
				Manager<AchievementsManager>.Instance.HandleGarbageCollected();
			}
			if (targetEntity.Item.CurrentStage.IsSpawnedShell)
			{
				// Leaderboard management:
				targetEntity.Item.CurrentStage.CollectableData.HandleShellFound();
				bool newRecord = Manager<LeaderboardManager>.Instance.SetLocalRecord(targetEntity.Item.ID, targetEntity.Item.CurrentStage.CollectableData.Length, ItemCollectableData.CollectableTypes.Shell);

				// Update UI:
				Manager<MenuManager>.Instance.Set<Popup>("CollectableCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				((CollectableCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("CollectableCaughtPopup")).UpdatePanel(targetEntity.Item, true, !newRecord);
			}
			Manager<GameManager>.Instance.ItemSystem.StoreItem(targetEntity.Item);
			// Cleared after storing, so the entity is no longer tied to its world object.
			targetEntity.World3D = null;
		}
		// The tutorial is checked even when the entity is null, and the null is passed through.
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.PickingUp, targetEntity);
		base.Handle();
	}
}
