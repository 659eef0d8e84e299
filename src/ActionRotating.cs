/*
 * After a shortened glove-rotate animation, rotates the item of the player's current rotatable
 * object through the item system. The character must be a Player or the cast fails.
 */
using UnityEngine;

public class ActionRotating : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		animation = "gloverotateobject";
		length = character.AnimationComponent.Length(animation) * 0.35f;
		updateMixing = false;
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.RotateItem(((Player)character).RotatableObject.Item);
		base.Handle();
	}
}
