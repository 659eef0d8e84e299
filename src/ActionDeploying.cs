/*
 * Plays the sowing animation for 57.5% of its length. Handle then has the item system deploy the
 * target entity's item before the base action finishes.
 */
using UnityEngine;

public class ActionDeploying : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		animation = "sow";
		length = character.AnimationComponent.Length(animation) * 0.575f;
		updateMixing = false;
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.DeployItem(targetEntity.Item);
		base.Handle();
	}
}
