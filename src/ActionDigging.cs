/*
 * Digs a new hole or closes an open one on the target tile. Initialize reads the tile's hole
 * state, picks one of two animations and records the choice in digState. When the animation ends,
 * Handle reads the tile again and acts on the recorded state. Opening reveals a buried item if
 * there is one. Otherwise it removes a plant that digging can remove, creating and storing that
 * plant's resource when it is adult, then fires the digging event and creates a hole. Closing
 * closes the existing hole.
 */
using UnityEngine;

public class ActionDigging : CharacterAction
{
	public enum DigStates
	{
		Open,
		Close
	}

	/// <summary>
	/// Set only by DigHole or CloseHole; decides which branch Handle takes.
	/// </summary>
	private DigStates digState;

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		ObjectTileData objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z)];
		// A missing tile or missing hole leads to digging, an open hole leads to closing, and a
		// closed hole is dug again.
		if (objectTileData != null && objectTileData.HoleObject != null)
		{
			if (!objectTileData.HoleObject.Closed)
			{
				// The delayed closing sound plays only for a hole with nothing buried in it.
				if (objectTileData.HoleObject.BuriedItem == null)
				{
					Manager<AudioManager>.Instance.PlayDelayed("shovel-gat-dicht", 0.4f);
				}
				CloseHole();
			}
			else
			{
				DigHole();
			}
		}
		else
		{
			DigHole();
		}
	}

	private void DigHole()
	{
		animation = "dig";
		length = character.AnimationComponent.Length(animation) * 0.5f;
		digState = DigStates.Open;
	}

	private void CloseHole()
	{
		animation = "closehole";
		length = character.AnimationComponent.Length(animation) * 0.5f;
		digState = DigStates.Close;
	}

	private void Bounce()
	{
		character.SetInactive(character.AnimationComponent.Length("cancel"), "cancel", clear: false);
	}

	public override void Handle()
	{
		// The tile is looked up again here, so Handle acts on the tile's state at the end of the
		// animation.
		ObjectTileData objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z)];
		bool stump = false;
		if (digState == DigStates.Open)
		{
			// Digging at a hole with a buried item reveals it and returns early, skipping the dig
			// event, new hole and tutorial check.
			if (objectTileData != null && objectTileData.HoleObject != null && objectTileData.HoleObject.BuriedItem != null)
			{
				objectTileData.HoleObject.OpenHole();
				base.Handle();
				return;
			}
			if (objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Plant != null && objectTileData.EntityObject.Plant.RemovedByDigging)
			{
				Item resourceItem = objectTileData.EntityObject.Plant.ResourceItem;
				GameResources.InitAnimation("stump_destroy", AnimateObject.AnimationMode.DestroyPlant, objectTileData.EntityObject.Plant.gameObject);
				// Only a tree stump sets the stump flag, which is later passed to CreateHole.
				if (objectTileData.EntityObject.Plant.CurrentStage.Category == PlantData.Categories.TreeStump)
				{
					stump = true;
					Manager<AudioManager>.Instance.Play("shovel-gat-stump");
				}
				if (resourceItem != null && objectTileData.EntityObject.Plant.CurrentStage.GrowthState == PlantStageData.GrowthStates.Adult)
				{
					Manager<GameManager>.Instance.ItemSystem.CreateItem(resourceItem.ID, Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z));
					// The new item is taken as the last entry of ItemSystem.Objects, which relies
					// on CreateItem appending it there.
					Manager<GameManager>.Instance.ItemSystem.StoreItem(Manager<GameManager>.Instance.ItemSystem.Objects.Last());
				}
			}
			Manager<DataManager>.Instance.HandleDiggingEvent(targetPosition);
			Manager<GameManager>.Instance.HoleSystem.CreateHole("BASIC_HOLE", Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z), 0, show: false, stump);
		}
		else if (objectTileData != null && objectTileData.HoleObject != null)
		{
			objectTileData.HoleObject.CloseHole();
		}
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Digging, targetPosition);
		base.Handle();
	}
}
