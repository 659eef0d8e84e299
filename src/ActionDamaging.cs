/*
 * Runs one pickaxe swing against the object on a world tile. Initialize rounds the target position
 * to a tile and cancels the character when the position is zero or the tile is invalid. Otherwise
 * it shows a progress floater that predicts the damage after this hit. Handle runs once the
 * shortened animation ends: it removes that floater and adds the equipped item's damage to the
 * object. When total damage reaches the object's hit points, it destroys the object with a dust
 * puff; otherwise it plays a rock particle.
 */
using UnityEngine;

public class ActionDamaging : CharacterAction
{
	private ObjectTileData objectTileData;

	private CounterProgressBarFloater counterProgressBarFloater;

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (targetPosition != Vector3.zero)
		{
			int rx = Mathf.RoundToInt(targetPosition.x);
			int ry = Mathf.RoundToInt(targetPosition.z);
			if (!Manager<GameManager>.Instance.ExteriorWorldData.IsValid(rx, ry))
			{
				character.Cancel();
			}
			else
			{
				animation = "swingpickaxe";
				// The action length is 47.5% of the swing clip, so Handle runs before the clip
				// finishes playing.
				length = character.AnimationComponent.Length(animation) * 0.475f;
				objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[rx, ry];
				targetEntity = objectTileData.EntityObject;
				// Predicted total after this hit, clamped to the hit points. Example: DamageTaken
				// 4, DamagePerHit 3 and HitPoints 6 give 7, clamped to 6, so the label reads "6 /
				// 6" and the bar fills completely.
				int damage = targetEntity.DamageTaken + character.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
				if (damage > targetEntity.HitPoints)
				{
					damage = targetEntity.HitPoints;
				}
				counterProgressBarFloater = targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.CounterProgressBarFloater, "COUNTERPROGRESSBARFLOATER", ButtonFloater.ButtonFloaterTypes.Action) as CounterProgressBarFloater;
				counterProgressBarFloater.UpdateLabels("DAMAGING", damage + " / " + targetEntity.HitPoints);
				// The bar animates from the current damage fraction to the predicted fraction over
				// the action's length.
				counterProgressBarFloater.StartProgress((float)targetEntity.DamageTaken / (float)targetEntity.HitPoints, (float)damage / (float)targetEntity.HitPoints, length);
			}
		}
		else
		{
			character.Cancel();
		}
	}

	public override void Handle()
	{
		// The floater is removed before the damage is applied, so it never shows the post-hit
		// state.
		counterProgressBarFloater.Entity.FloaterData.Remove(counterProgressBarFloater.ID, false);
		counterProgressBarFloater.UpdateFloater(null, Vector3.zero);
		counterProgressBarFloater = null;
		// No clamp here; the >= comparison below catches damage that overshoots the hit points.
		objectTileData.EntityObject.DamageTaken += Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.DamagePerHit;
		if (objectTileData.EntityObject.DamageTaken >= objectTileData.EntityObject.HitPoints)
		{
			Manager<AchievementsManager>.Instance.HandleStoneRemoved();
			GameResources.CreateParticle("DUSTPUFFMEDIUM", null, objectTileData.EntityObject.CachedTransform.position + new Vector3(0f, 0.39f, 0f), ParticleHandler.ParticleMode.Destroy, 1.5f);
			objectTileData.EntityObject.RemoveObject(true, true, "DESTROYROCK");
		}
		else
		{
			GameResources.CreateParticle("DESTROYROCK", null, objectTileData.EntityObject.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1.5f);
		}
		base.Handle();
	}
}
