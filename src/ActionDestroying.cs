/*
 * Removes the targeted entity after a shortened pick-up animation, with the character turned to
 * face it. A plant grants its harvest XP and plays a sound, and a weed also counts toward an
 * achievement.
 */
using UnityEngine;

public class ActionDestroying : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		animation = "pickupitem";
		length = character.AnimationComponent.Length(animation) * 0.5f;
		updateMixing = false;
		character.LookAtPoint(targetEntity.CachedTransform.position);
	}

	public override void Handle()
	{
		if (targetEntity.Plant != null)
		{
			Manager<LevelManager>.Instance.AddXP(targetEntity.Plant.CurrentStage.HarvestXP);
			Manager<AudioManager>.Instance.Play("destroy-weed");
		}
		if (targetEntity.Plant != null && targetEntity.Plant.Data.Category == PlantData.Categories.Weed)
		{
			Manager<AchievementsManager>.Instance.HandleWeedRemoved();
		}
		// Plants are removed with the "DESTROYWEED" effect; any other entity passes an empty
		// effect name.
		targetEntity.RemoveObject(true, true, (targetEntity.Plant != null) ? "DESTROYWEED" : string.Empty);
		base.Handle();
	}
}
