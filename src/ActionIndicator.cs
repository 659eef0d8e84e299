/*
 * Places the equipment marker and floater for the player's equipped item on each update. Update
 * works out a target position from the item's action, the floater's visibility and drag state, the
 * farm-ground tile rules and any surface offset. It also decides whether the marker shows, then
 * passes the position to AreaIndicator.Update, which moves the marker and calls the overridden
 * UpdateTarget. UpdateTarget picks the entity the floater refers to: a map object, that object's
 * linked item, or the equipped item. The class casts character to Player throughout.
 */
using UnityEngine;

public class ActionIndicator : AreaIndicator {
	/// <summary>
	/// Unlike the base, _hasMovableFloater comes before _buttonFloaterType here, matching the
	/// argument array AreaIndicators builds by reflection; the two are swapped back when passed to
	/// base.
	/// </summary>
	public ActionIndicator( Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string,Entity> _targets = null ) : base( _indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets ) {}

	public override void Update( Vector3 _targetArea = new Vector3() ) {
		// The marker is shown by default on each update. If the conditions below fail, the area
		// passed in is forwarded unchanged; from AreaIndicators.UpdateIndicator that area is the
		// last target.
		showIndicator = true;

		// Fishing is excluded here because FishingIndicator handles that action; the tutorial
		// check gates the floater for each action.
		if( ( (Player) character ).EquipedItem != null && ( (Player) character ).EquipedItem.CurrentStage.EquipmentData.Action != ItemEquipmentData.Actions.Fishing
		    && Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default
		    && !character.IsInactive
		    && Manager<TutorialManager>.Instance.IsEquipmentFloaterAllowed( ( (Player) character ).EquipedItem.CurrentStage.EquipmentData.Action ) ) {


			// While the player walks, only Catching recomputes the target; for other actions the
			// passed-in target carries through.
			if( !( (Player) character).IsMoving || ( (Player) character).EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching ) {


				// STATIC

				if( character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching ) {
					// For Catching, SetTargetGridPosition is called twice: once to refresh
					// CharacterActions.TargetPosition, and once for the return value that places
					// the static floater. The marker is hidden for Catching further down.
					StaticButtonFloater staticButtonFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater( FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment ) as StaticButtonFloater;
					( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem );
					_targetArea = ( (Player) character ).CharacterActions.TargetPosition;
					staticButtonFloater.WorldPosition = ( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem );

				} else {
					// The floater can be null here, either when none exists yet or when the
					// existing floater is not an EquipmentButtonFloater.
					EquipmentButtonFloater movableButtonFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater( FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment ) as EquipmentButtonFloater;

					if( movableButtonFloater != null ) {


						// A hidden floater is snapped to the grid target computed from the player,
						// so it reappears on the right tile.
						if( !movableButtonFloater.IsVisible ) {

							movableButtonFloater.WorldPosition = ( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem );
							_targetArea = movableButtonFloater.WorldPosition;

							// HANDLE POSITION ON MOVEMENT

						} else if( character.HandlePath.CurrentSettings != null ) {

							// While a handle path is active, the floater follows the player-based
							// target.
							movableButtonFloater.WorldPosition = ( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem );
							_targetArea = movableButtonFloater.WorldPosition;

						} else {

							( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem, character.WorldLayer, movableButtonFloater.WorldPosition );
							// Otherwise the tile is snapped from the floater's own position, so a
							// dragged floater chooses the target.
							_targetArea = ( (Player) character ).CharacterActions.TargetPosition;

							// The floater is repositioned only when it is not being dragged, so an
							// ongoing drag is not overridden.
							if( !movableButtonFloater.IsHandlingMovement ) {
								// slide to destination
								movableButtonFloater.WorldPosition = targetArea;
							}
						}



					} else {
						( (Player) character ).CharacterActions.SetTargetGridPosition( ( (Player) character ).EquipedItem );
						// With no floater, the target comes from the player alone.
						_targetArea = ( (Player) character ).CharacterActions.TargetPosition;
					}


					// RESET TARGET FOR TILE DIFFERENCES

					if( Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt( (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, (int) Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z ) || Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt( (int) _targetArea.x, (int) _targetArea.z ) ) {
						// When farm ground lies at either the last clicked tile or the target, the
						// target is kept only if both are the same tile. Otherwise it becomes
						// zero, which the base treats as no target and hides the marker.
						if( !GridData.IsSameTile( _targetArea, Manager<GameManager>.Instance.Player.Controls.LastClickedTile ) ) {
							_targetArea = Vector3.zero;
						}
					}

					// While a different movable floater is being moved, this indicator drops its
					// target.
					if( MovableButtonFloater.MovingFloaterObject != null && movableButtonFloater != MovableButtonFloater.MovingFloaterObject ) {
						if( MovableButtonFloater.MovingFloaterObject.IsMoving ) {
							_targetArea = Vector3.zero;
						}
					}

				}

				ObjectTileData mapObject = Manager<GameManager>.Instance.Player.World3D.WorldData.GetObjectTileDataLayer( _targetArea, Manager<GameManager>.Instance.Player.WorldLayer );

				if( mapObject != null && mapObject.EntityObject != null && mapObject.EntityObject.Item != null && mapObject.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null ) {
					// For an object whose item stage has a LinkedItem, the target is raised by
					// SurfaceOffset; for example, y 0 with an offset of 0.5 gives y 0.5.
					_targetArea = _targetArea + new Vector3( 0, mapObject.EntityObject.Item.CurrentStage.WorldData.SurfaceOffset, 0 );
				}


				// The marker is also hidden when DropIndicator's target equals this one under
				// Unity's Vector3 equality, so the two markers never sit on one spot.
				if( ( (Player) character ).EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Catching
				    || Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea == _targetArea ) {
					showIndicator = false;
				}
			}
		}

		base.Update( _targetArea );

	}

	/// <summary>
	/// Base UpdateFloaters calls this in single-target mode, so the floater lives under the base
	/// key.
	/// </summary>
	protected override void UpdateTarget() {

		// IS HANDLING MOVEMENT
		if( ( (Player) character ).EquipedItem != null && Manager<MenuManager>.Instance.FloaterObjects.GetFloater( FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment ) != null && Manager<MenuManager>.Instance.FloaterObjects.GetFloater( FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment ).IsMovableButtonFloaterType && ( (MovableButtonFloater) Manager<MenuManager>.Instance.FloaterObjects.GetFloater( FloaterObjects.FloaterTypes.AnimatedButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment ) ).IsHandlingMovement ) {
			// While the equipped item's movable floater is being dragged, the floaters are left
			// untouched.
			return;
		}

		if( targetArea != Vector3.zero ) {
			
			if( ( (Player) character ).EquipedItem == null ) {
				return;
			}

			ObjectTileData mapObject = character.World3D.WorldData.GetObjectTileDataLayer( targetArea, character.WorldLayer );

			// The entity at the target tile wins over the equipped item; the check below then lets
			// a linked item replace it.
			Entity entity = mapObject != null && mapObject.EntityObject != null ? mapObject.EntityObject : ( (Player) character ).EquipedItem;

			if( mapObject != null && mapObject.EntityObject != null && mapObject.EntityObject.Item != null && mapObject.EntityObject.Item.CurrentStage.WorldData.LinkedItem != null ) {
				entity = mapObject.EntityObject.Item.CurrentStage.WorldData.LinkedItem;
			}

			// The equipped item's data ID is passed, but in single-target mode the base stores the
			// result under its "Base" key.
			base.UpdateTarget( ( (Player) character ).EquipedItem.Data.ID, entity );

			string propertyName = entity.PropertyName;

			if( MovableButtonFloater.MovingFloaterObject == null || !MovableButtonFloater.MovingFloaterObject.IsMoving ) {

				// When the player collides with the entity, or the entity is harvestable, and the
				// interaction indicator already holds a floater for the same property pointing at
				// another entity, that slot is rebuilt with AreaIndicator's action floater for
				// this entity.
				if( Manager<GameManager>.Instance.Player.CollidingEntities.Contains( entity ) || entity.Property == Entity.Properties.Harvest ) {
					if( Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters.ContainsKey( propertyName ) && Manager<GameManager>.Instance.Player.AreaIndicators.InteractionIndicator.Floaters[propertyName].Entity != entity && entity.Interactable ) {
						( (Player) character ).AreaIndicators.InteractionIndicator.Floaters[propertyName] = base.GetButtonFloater( propertyName, entity );
					}
				}
			}


			// A static floater is refreshed with the equipped item.
			if( Floater != null && Floater.Type == FloaterObjects.FloaterTypes.StaticButtonFloater ) {
				( (StaticButtonFloater) Floater ).UpdateItem( ( (Player) character ).EquipedItem );
			}

		} else {
			// A zero target clears the marker and all floaters through the base.
			base.UpdateTarget();
		}
	}

	protected override ButtonFloater GetButtonFloater( string id, Entity entity, bool suggested = false ) {
		// The id is ignored: the floater is always an equipment-type animated floater keyed by the
		// equipped item's data ID.
		return entity.FloaterData.Add( FloaterObjects.FloaterTypes.AnimatedButtonFloater, ( (Player) character ).EquipedItem.Data.ID, ButtonFloater.ButtonFloaterTypes.Equipment ) as ButtonFloater;
	}
}
