/*
 * Floater that lets the player pick up a placed item and drag it to a new tile. StartMovement
 * lifts the entity from its tile and parents it under a MoveObject prefab instance, which then
 * follows the pointer with the floater riding its FloaterPosition child. StopMovement asks the
 * player's path handler whether the item is reachable and drops it through DropItem. DropItem
 * places it on the move indicator's tile or returns it to where it was picked up, then saves the
 * game.
 */
using UnityEngine;

public class ToolModeFloater : ButtonFloater {
	private Transform moveObjectTransform;
	private Transform moveObjectfloaterTransform;
	private Transform moveObjectChildObjectTransform;

	public override void InitializeBase() {
		base.InitializeBase();

		IsDraggable = true;
	}

	public override void Enable() {
		base.Enable();

		if(moveObjectTransform == null) {
			// The MoveObject prefab is instantiated on the first Enable only and reused
			// afterwards.
			moveObjectTransform = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Animation/MoveObject", typeof(GameObject)))).GetComponent<Transform>();
			moveObjectfloaterTransform = moveObjectTransform.FindChild("FloaterPosition");
			moveObjectChildObjectTransform = moveObjectTransform.FindChild("ChildObject");
		}
	}

	public override void StartMovement() {
		if(!CanMove()) {
			return;
		}

		base.StartMovement();
		entity.Item.StopAnimation();
		PickupItem();
		
		if(Manager<MenuManager>.Instance.InGameMenu.ToolBar.Item != entity) {
			Item item = entity.GetComponent<Item>();
			
			if(item != null) {
				Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(item);
			}
		}
		
		// From here the entity moves with the prefab's ChildObject until DropItem unparents it.
		entity.CachedTransform.parent = moveObjectChildObjectTransform;
	}

	protected override void UpdateStartMouseOffset(Vector3 lastTouchPosition) {
		// Resets the entity to its stage's configured offset inside the prefab before the grab
		// offset is measured.
		entity.CachedTransform.localPosition = entity.Item.CurrentStage.WorldData.TransformData.Position;
		
		base.UpdateStartMouseOffset(lastTouchPosition);
	}
	
	private void PickupItem() {
		// Kept so that a failed drop can put the entity back at this point.
		startPosition = entity.CenterPosition;

		ObjectTileData objectTileData = entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ];
		// When the tile's occupant has a linked item, only the link on this entity's item is
		// removed. Otherwise the tile entry is cleared, so the spot reads as empty.
		if(objectTileData != null && objectTileData.EntityObject != null && objectTileData.EntityObject.Item != null && objectTileData.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null) {
			entity.Item.CurrentStage.WorldData.RemoveLinkedItem();
		} else {
			entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ] = null;
		}
	}

	public override void UpdateToMousePosition(bool isWaterPlane = false) {
		// Only the entity currently set as Controls.MovingTarget follows the pointer.
		if(entity == controls.MovingTarget) {
			base.UpdateToMousePosition(isWaterPlane);
		}
	}

	protected override void UpdateWithinBounds() {
		moveObjectTransform.position = worldMousePosition;
		UpdateFloater(entity, moveObjectfloaterTransform.position);
	}

	public override void StopMovement() {
		if(!IsHandlingMovement) {
			return;
		}

		base.StopMovement();

		Manager<GameManager>.Instance.Player.HandlePath.IsItemReachable(entity.Item,
			(Item i) => {
				DropItem(true);
			},
			(Item i) => {
				DropItem(false);
			}
		);
	}

	private void DropItem(bool succes) {
		if(entity != null) {
			entity.CachedTransform.parent = null;
		}
		
		Vector3 position = Vector3.zero;

		// A zero position, whether from an unreachable item or a zero grid location, makes
		// PlaceObject return the entity to startPosition.
		if(succes) {
			position = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea, Vector3.zero, "Move", false, false);

			ObjectTileData objectTileData = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea, Manager<GameManager>.Instance.Player.WorldLayer);
			// On a flat surface, and when the moving target is placable, the drop point is raised
			// by the surface item's SurfaceOffset.
			if(objectTileData != null && objectTileData.IsFlatSurface && Manager<GameManager>.Instance.Player.Controls.MovingTarget.CurrentStage.WorldData.IsPlacable) {
				position = Manager<GameManager>.Instance.Player.AreaIndicators.MoveIndicator.TargetArea + new Vector3(0f, objectTileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
			}
		}

		PlaceObject(position, position != Vector3.zero);

		if(entity != null) {
			UpdateFloater(entity, entity.CenterPosition);
		}

		Manager<GameManager>.Instance.Player.Mode = Character.Modes.Idle;
		Manager<TutorialManager>.Instance.CheckConditions(new object[] { TutorialStep.Condition.DropItemToolMode });
	}

	private void PlaceObject(Vector3 position, bool update) {
		if(entity == null || entity.Item == null) {
			return;
		}

		Item item = entity.Item;

		if(update) {
			Vector3 gridPosition = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, position, true);
			float y = GridData.GetHeight((int)gridPosition.x, (int)gridPosition.z, Manager<GameManager>.Instance.Player.WorldLayer);
			entity.CachedTransform.position = new Vector3(position.x, y, position.z);

			// The pathfinding graph is refreshed at both the new spot and the old one, because
			// both changed occupancy.
			Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, entity.CenterPosition, Vector3.one, 0.05f);
			Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, startPosition, Vector3.one, 0.05f);
		} else {
			entity.CachedTransform.position = startPosition;
		}
		
		ObjectTileData objectTileData = entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ];
		
		// An empty tile gets a new entry for this entity. An occupied flat surface links the item
		// onto it and lifts it by the surface offset.
		if(objectTileData == null) {
			entity.World3D.WorldData.ObjectTileDataLayer[entity.DataPositionX, entity.DataPositionZ] = new ObjectTileData(entity.gameObject);
		} else {
			if(objectTileData.IsFlatSurface && item.CurrentStage.WorldData.IsPlacable) {
				item.CurrentStage.WorldData.UpdateLinkedItem(objectTileData.EntityObject.Item, item);
				item.CachedTransform.position += new Vector3(0f, objectTileData.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
			}
		}

		item.CachedTransform.localPosition = item.CachedTransform.localPosition + item.CurrentStage.WorldData.TransformData.Position;

		HandleData.SaveGame();
		Manager<MenuManager>.Instance.InGameMenu.ToolBar.CheckPlacableItem();
	}
}
