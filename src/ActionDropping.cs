/*
 * Plays the place-item animation facing the item system's target position. Handle then drops the
 * target entity's item there and reports the drop, with the item and position, to the tutorial.
 */
using UnityEngine;

public class ActionDropping : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		animation = "placeitem";
		length = character.AnimationComponent.Length(animation) * 0.5f;
		updateMixing = false;
		character.LookAtPoint(Manager<GameManager>.Instance.ItemSystem.TargetPosition);
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.DropItem(targetEntity.Item);
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Dropping, targetEntity.Item, targetPosition);
		base.Handle();
	}
}
