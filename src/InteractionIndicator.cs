/*
 * Narrows what the player's interaction indicator targets. While the player is fishing or a
 * floater object is moving, all floaters are cleared. In tool mode, only the DOOR, DESTROY and
 * TALK keys are passed on to the base target update; in other modes, no key filter is applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionIndicator : AreaIndicator {
	private HashSet<string> allowedMoveToolFloaterKeys;
	
	public InteractionIndicator(Transform _indicator, Character _character, bool _hasFloaters, bool _hasMovableFloater = true, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.None, Dictionary<string, Entity> _targets = null) : base(_indicator, _character, _hasFloaters, _buttonFloaterType, _hasMovableFloater, _targets) {
		allowedMoveToolFloaterKeys = new HashSet<string>();
		allowedMoveToolFloaterKeys.Add("DOOR");
		allowedMoveToolFloaterKeys.Add("DESTROY");
		allowedMoveToolFloaterKeys.Add("TALK");
	}
	
	protected override void UpdateTargets(bool clear = true, HashSet<string> allowedKeys = null) {
		// The character is cast to Player, so this indicator must be constructed with a Player
		// character.
		if (((Player) base.character).IsFishing || FloaterObject.MovingFloaterObject != null && FloaterObject.MovingFloaterObject.IsMoving) {
			Clear(true, false);
		}
		else {
			base.UpdateTargets(clear, (Manager <MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode) ? null : allowedMoveToolFloaterKeys);
		}
	}
}
