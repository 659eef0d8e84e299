/*
 * Shows the drop marker and drop floater for the item selected in the open quick inventory. Update
 * derives a target from the inventory filter: the fishing bobber for Fishing, otherwise a grid
 * location from the player or the floater. It then applies the surface offset, farm-tile and
 * moving-floater resets, and hides the marker when it overlaps the active action marker or while
 * the player is fishing. UpdateTarget then builds or refreshes a static drop floater for the
 * selected item.
 */
using UnityEngine;

public class DropIndicator : AreaIndicator {

	public DropIndicator( Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string,Entity> _targets = null ) : base( _indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets ) {}

	/// <summary>
	/// The filter is re-read from the quick inventory on every update.
	/// </summary>
	private QuickInventory.FilterTypes filterType;

	public override void Update( Vector3 _targetArea = new Vector3() ) {

		showIndicator = true;
		filterType = Manager<MenuManager>.Instance.QuickInventory.FilterType;

		// The incoming area is discarded and recomputed from scratch.
		_targetArea = new Vector3();
		
		if( !Manager<MenuManager>.Instance.QuickInventory.Open || Manager<MenuManager>.Instance.QuickInventory.SelectedItem == null || filterType == QuickInventory.FilterTypes.None
		    || ( filterType == QuickInventory.FilterTypes.Dropping && ( ( (Player) character ).Mode == Character.Modes.Navigating || ( (Player)character ).IsMoving ) ) // don't show on movement
		    || ( character.Inactive && !( (Player) character ).IsFishing )
		    || ( Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode && ( (Player) character ).Controls.MovingTarget != null && ( (Player) character ).AreaIndicators.MoveIndicator.Floater != null && ((Player) character ).AreaIndicators.MoveIndicator.Floater.IsHandlingMovement ) ) { // don't show while moving player to new position
			// A zero target makes the base hide the marker and, through UpdateTarget's zero
			// branch, clear the floaters.
			base.Update( Vector3.zero );
			return;
		}


		if( filterType == QuickInventory.FilterTypes.Fishing ) {
			// With the Fishing filter the target tracks the bobber and skips the grid logic.
			_targetArea = Manager<GameManager>.Instance.FishSystem.Bobber.position;

		} else if( !((Player) character).IsFishing && filterType != QuickInventory.FilterTypes.None ) {

			if( Floater != null ) {
				if( !Floater.IsVisible ) {
					
					// A hidden floater is placed at the grid location computed from the player's
					// transform, with the filter name passed as a string.
					Floater.WorldPosition =  GridData.GetGridLocation( ( (Player) character ).WorldLayer, character.transform, filterType.ToString() );
					targetArea = Floater.WorldPosition;

				} else {
					// A visible floater drives the target, snapped from the floater's position.
					_targetArea = GridData.GetGridLocation( ( (Player) character ).WorldLayer, Floater.WorldPosition, new Vector3(), filterType.ToString() );
				}

			} else {
				_targetArea = GridData.GetGridLocation( ( (Player) character ).WorldLayer, character.transform, filterType.ToString() );
			}

			
			ObjectTileData mapObject = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer( _targetArea, Manager<GameManager>.Instance.Player.WorldLayer );

			// On a flat surface, a placeable selected item has its target raised by the surface's
			// SurfaceOffset.
			if( mapObject != null && mapObject.IsFlatSurface && Manager<MenuManager>.Instance.QuickInventory.SelectedItem.CurrentStage.WorldData.IsPlacable ) {
				_targetArea = _targetArea + new Vector3( 0, mapObject.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0 );
			}
		}



		// RESET TARGET FOR TILE DIFFERENCES

		if( Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt( (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z ) || Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt( (int) _targetArea.x, (int) _targetArea.z ) ) {
			// Same farm-ground rule as the action indicator: the target is kept only when it
			// matches the last clicked tile.
			if( !GridData.IsSameTile( _targetArea, Manager<GameManager>.Instance.Player.Controls.LastClickedTile ) ) {
				_targetArea = Vector3.zero;
			}
		}


		// Another movable floater being dragged suppresses this target.
		if( MovableButtonFloater.MovingFloaterObject != null && Floater != MovableButtonFloater.MovingFloaterObject ) {
			if( MovableButtonFloater.MovingFloaterObject.IsMoving ) {
				_targetArea = Vector3.zero;
			}
		}

		if( ( ( (Player) character ).AreaIndicators.ActionIndicator.IndicatorActive && ( (Player) character ).AreaIndicators.ActionIndicator.TargetArea == targetArea ) || ( (Player) character ).IsFishing ) {
			showIndicator = false;
		}

		base.Update( _targetArea );

	}

	protected override void UpdateTarget() {

		// IS HANDLING MOVEMENT
		if( Floater != null && Floater.IsHandlingMovement ) {
			// While the floater is being dragged, the floaters are left as they are.
			return;
		}

		if( targetArea != Vector3.zero ) {

			// The equipped item takes precedence over the selected item as the floater's entity.
			Entity entity = ( (Player)character ).EquipedItem ?? Manager<MenuManager>.Instance.QuickInventory.SelectedItem;

			// The floater is treated as a StaticButtonFloater and shown with the selected item.
			base.UpdateTarget( Manager<MenuManager>.Instance.QuickInventory.SelectedItem.ID, entity );
			( (StaticButtonFloater) Floater ).UpdateItem( Manager<MenuManager>.Instance.QuickInventory.SelectedItem );

		} else {
			base.UpdateTarget();
		}
	}

	protected override ButtonFloater GetButtonFloater( string id, Entity entity, bool suggested = false ) {
		// The id is ignored; the drop floater is keyed by the selected item's ID.
		return entity.FloaterData.Add( FloaterObjects.FloaterTypes.DropFloater, Manager<MenuManager>.Instance.QuickInventory.SelectedItem.ID, ButtonFloater.ButtonFloaterTypes.Drop, suggested ) as StaticButtonFloater;
	}


}
