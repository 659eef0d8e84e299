/*
 * Shows the fishing marker near the player when a fishing item is equipped and water lies within
 * range, and maps controller input to rod use. Update sets showIndicator, clears the player's
 * action target when the marker is hidden, and passes the player's center position at a fixed
 * height to the base. UpdateTarget refreshes the floater only while the rod is in use or touch and
 * mouse interaction is allowed; during fishing the floater follows the bobber.
 */
using UnityEngine;

public class FishingIndicator : AreaIndicator {
	public FishingIndicator( Transform indicator, Character character, bool hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, System.Collections.Generic.Dictionary<string,Entity> targets = null ) : base( indicator, character, hasFloaters, buttonFloaterType, _hasMovableFloater, targets ) {}

	public override void Update( Vector3 targetArea = new Vector3() ) {

		if( character.EquipedItem == null ) {
			// Without an equipped item nothing is updated, so the marker keeps its last state.
			return;		
		}

		if( Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode ) {
			showIndicator = ( character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing );
		} else {
			showIndicator = false;
		}

		// The target keeps the player's x and z at a fixed y of 0.13.
		Vector3 newTargetArea = new Vector3( character.CenterPosition.x, 0.13f, character.CenterPosition.z );

		if( character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing
		    && Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.Default
		    && !character.IsInactive
		    && !character.IsMoving ) {


			// DON'T FISH WHEN NOT NEAR WATER
			if( Manager<GameManager>.Instance.ExteriorWorldData.getNearWaterTile( Mathf.RoundToInt( character.CenterPosition.x ), Mathf.RoundToInt( character.CenterPosition.z ), 2 ) == Vector3.zero ) {
				// Per the check above, a Vector3.zero result means no nearby water tile, so the
				// marker stays hidden.
				showIndicator = false;
			}
		}

		if( !showIndicator && character.EquipedItem.CurrentStage.EquipmentData.Action == ItemEquipmentData.Actions.Fishing ) {
			// A hidden marker with a fishing item also resets the player's action target to zero.
			Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
		}

		base.Update( newTargetArea );
	}

	private Player Player {
		get { return Manager<GameManager>.Instance.Player; }
	}

	public override void UpdateControllerInput() {

		Console.ControlScheme controllerScheme = Manager<GameManager>.Instance.InputSystem.ControllerScheme;

		if( controllerScheme.UseEquipment ) {
			// The rod counts as in use only while the marker shows and the quick equipment menu is
			// closed.
			Player.IsUsingRod = showIndicator && !Manager<MenuManager>.Instance.QuickEquipment.Open;

		} else if( !Manager<GameManager>.Instance.Player.IsFishing && controllerScheme.Cancel && Manager<GameManager>.Instance.Player.CanCloseMenu ) {
			// Cancel, when not fishing and the menu may close, returns the camera to the player,
			// stops rod use and clears this indicator.
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.FollowPlayer();

			Player.IsUsingRod = false;

			Clear();

		}
	}

	protected override void UpdateTarget() {

		if( Player.IsUsingRod || IsTouchOrMouseInteractionAllowed() ) {

			UpdateFishingIndicator();

		}

	}

	private void UpdateFishingIndicator() {
		
		if( showIndicator ) {



			if( character.EquipedItem == null ) {
				return;
			}

			if( ( (Player)character ).IsFishing ) {
				// While fishing, the target is set to the bobber, so base.UpdateTarget places the
				// floater there.
				targetArea = Manager<GameManager>.Instance.FishSystem.Bobber.position;
			}

			base.UpdateTarget( character.EquipedItem.Data.ID, character.EquipedItem );

		} else {
			base.UpdateTarget();
		}

	}

	protected override ButtonFloater GetButtonFloater( string id, Entity entity, bool suggested = false ) {
		// The id is ignored; a fishing floater is always keyed by the equipped item's data ID.
		return entity.FloaterData.Add( FloaterObjects.FloaterTypes.FishingButtonFloater, character.EquipedItem.Data.ID, ButtonFloater.ButtonFloaterTypes.Equipment ) as ButtonFloater;
	}
}
