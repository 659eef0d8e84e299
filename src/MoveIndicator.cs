/*
 * Drives the floater shown on the object the player is moving in tool mode. Outside tool mode it
 * clears its floaters and updates the base indicator at the origin. In tool mode it keeps one
 * floater under the key MOVE, bound to the player's moving target, and places the indicator on
 * that target's grid tile, raised by the surface offset of whatever it rests on. Floaters are
 * created as tool mode floaters through the entity's floater data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveIndicator : AreaIndicator {
	
	public MoveIndicator(Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.None, Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {
	}
	
	protected override void UpdateTarget() {
		if (Manager <MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode) {
			Clear(true, false);
		}
		else if (Manager <GameManager>.Instance.Player.Controls.MovingTarget != null) {
			UpdateTarget("MOVE", Manager <GameManager>.Instance.Player.Controls.MovingTarget);
		}
	}
	
	protected override void UpdateTarget(string id, Entity entity) {
		// The floater is created on first use and later replaced only when the tracked entity
		// changes; a null entity keeps the floater but resets it to the origin.
		if (!Floaters.ContainsKey(id)) {
			Floaters.Add(id, GetButtonFloater(id, entity, false));
		}
		else if (Floaters[id] != null && Floaters[id].Entity != entity) {
			if (entity != null) {
				Floaters[id] = GetButtonFloater(id, entity, false);
			}
			else {
				Floaters[id].UpdateFloater(null, Vector3.zero);
			}
		}
	}
	
	public override void Update(Vector3 _targetArea = default(Vector3)) {
		showIndicator = true;
		_targetArea = Vector3.zero;
		if (Manager <MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode) {
			base.Update(Vector3.zero);
		}
		else{
			if (((Player) base.character).Controls.MovingTarget != null) {
				// While the MOVE floater is handling movement, the grid location of the dragged
				// transform is used; otherwise the snapped grid position of the target's center is
				// used.
				if (Floaters.ContainsKey("MOVE") && Floaters["MOVE"].IsHandlingMovement) {
					_targetArea = GridData.GetGridLocation(character.WorldLayer, Manager <GameManager>.Instance.Player.Controls.MovingTarget.CachedTransform, "Move", false, false);
					ObjectTileData data = Manager <GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager <GameManager>.Instance.Player.WorldLayer);
					// The indicator is lifted by the surface offset when the tile holds a flat
					// surface and the moved item is placable, so it sits on that surface rather
					// than below it.
					if (data != null && data.IsFlatSurface && ((Player) base.character).Controls.MovingTarget.CurrentStage.WorldData.IsPlacable) {
						_targetArea += new Vector3(0f, data.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
					}
				}
				else{
					_targetArea = GridData.GetGridPosition(character.WorldLayer, ((Player) base.character).Controls.MovingTarget.CenterPosition, false);
					ObjectTileData data2 = Manager <GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer(_targetArea, Manager <GameManager>.Instance.Player.WorldLayer);
					// The indicator is lifted here only when the tile's item links to the very
					// item being moved.
					if (data2 != null && data2.EntityObject != null && data2.EntityObject.Item != null && data2.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null && ((Player) base.character).Controls.MovingTarget == data2.EntityObject.Item.CurrentStage.WorldData.LinkedItem) {
						_targetArea += new Vector3(0f, data2.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0f);
					}
				}
			}
			base.Update(_targetArea);
		}
	}
	protected override ButtonFloater GetButtonFloater(string id, Entity entity, bool suggested = false) {
		return entity.FloaterData.Add(FloaterObjects.FloaterTypes.ToolModeFloater, id, buttonFloaterType, suggested, false) as ButtonFloater;
	}
}
