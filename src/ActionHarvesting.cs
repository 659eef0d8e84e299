/*
 * Harvests a grown plant into storage. Initialize checks whether the silo can take the plant's
 * harvest; if not, it shows a silo-full message with the maximum stack count and cancels.
 * Otherwise it plays a shortened pick-up animation facing the plant. Handle grants XP and animates
 * the resource indicator. It then creates the stored resource, posts a notification and updates
 * the quest and daily-challenge objectives. Last, it plays the crop's end animation and sound and
 * counts an achievement.
 */
using UnityEngine;

public class ActionHarvesting : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		// The check uses the resource ID and the full harvest amount of the plant's current stage.
		if (!Manager<GameManager>.Instance.ItemSystem.Silo.ReachedMax(targetEntity.Plant.CurrentStage.ResourceID, targetEntity.Plant.CurrentStage.HarvestAmount))
		{
			animation = "pickupitem";
			length = character.AnimationComponent.Length(animation) * 0.33f;
			updateMixing = false;
			character.LookAtPoint(targetEntity.CachedTransform.position);
		}
		else
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.SiloFull, Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");
			character.Cancel();
		}
	}

	public override void Handle()
	{
		// The entity may be gone by Handle; rewards run only if it exists, and the tutorial check
		// then gets no ID.
		if (targetEntity != null)
		{
			Manager<LevelManager>.Instance.AddXP(targetEntity.Plant.CurrentStage.HarvestXP);
			((Player)character).CollidingEntities.SafelyRemove(targetEntity);
			((ResourceIndicatorAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.ResourceIndicatorAnimation)).StartAnimation(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[targetEntity.Plant.CurrentStage.ResourceID].Component);
			// The resource is created with store false and silent true; the indicator animation
			// started just above gives the visible feedback.
			Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(targetEntity.Plant.CurrentStage.ResourceID, targetEntity.Plant.CurrentStage.HarvestAmount, store: false, silent: true);
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Harvesting, targetEntity.Plant.LocalizedDisplayName);
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Harvest, Objective.UpdateTypes.Add, targetEntity);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Harvest, DailyChallengeObjective.UpdateTypes.Add, 1, targetEntity);
			GameResources.InitAnimation("crop_stageend", AnimateObject.AnimationMode.DestroyPlant, targetEntity.Plant.gameObject);
			Manager<AudioManager>.Instance.Play("crop-harvest");
			Manager<AchievementsManager>.Instance.HandleCropHarvested();
		}
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Harvesting, null, targetEntity != null ? targetEntity.ID : null);
		base.Handle();
	}
}
