/*
 * Builds and owns the player's seven named area indicators and drives them on each update.
 * Construction loads a marker prefab named after each indicator from Resources. For "extended"
 * entries it creates the class of the same name by reflection; the rest become plain
 * AreaIndicators. UpdateIndicators records the player's position and rotation, then feeds each
 * indicator its own last target, or clears all of them when disabled. Every public entry point
 * returns early until GameManager reports the game ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaIndicators {

	private Character character;
	private Dictionary<string, AreaIndicator> indicators = new Dictionary<string, AreaIndicator>();

	public AreaIndicators( Character _character ) {
		character = _character;
		// Only the interaction indicator gets the player's TargetEntities, which puts it in
		// multi-target mode; LocationIndicator gets no marker prefab.
		InitializeIndicator( "InteractionIndicator", true, false, true, false, ButtonFloater.ButtonFloaterTypes.Action, ( (Player) character ).TargetEntities );
		InitializeIndicator( "ActionIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Equipment );
		InitializeIndicator( "DropIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Drop );
		InitializeIndicator( "LocationIndicator", false, true, true, false );
		InitializeIndicator( "SuggestionIndicator", true, true, false, false );
		InitializeIndicator( "MoveIndicator", true, true, true, false );
		InitializeIndicator( "FishingIndicator", true, true, true, true, ButtonFloater.ButtonFloaterTypes.Equipment );


	}

	public AreaIndicator InteractionIndicator {
		get { return indicators["InteractionIndicator"]; }
	}
		
	public AreaIndicator ActionIndicator {
		get { return indicators["ActionIndicator"]; }
	}
		
	public AreaIndicator DropIndicator {
		get { return indicators["DropIndicator"]; }
	}

	public AreaIndicator LocationIndicator {
		get { return indicators["LocationIndicator"]; }
	}

	public AreaIndicator SuggestionIndicator {
		get { return indicators["SuggestionIndicator"]; }
	}
		
	public AreaIndicator MoveIndicator {
		get { return indicators["MoveIndicator"]; }
	}

	public AreaIndicator FishingIndicator {
		get { return indicators["FishingIndicator"]; }
	}



	private void InitializeIndicator( string id, bool extended = false, bool hasIndicator = true, bool hasFloaters = true, bool hasMovableFloater = false, ButtonFloater.ButtonFloaterTypes buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, Dictionary<string, Entity> targetDictionary = null ) {
		Transform instance = hasIndicator ? ( (GameObject) Object.Instantiate( Resources.Load( "Prefabs/UI/Objects/Indicators/" + id ) ) ).transform : null;
		// The reflected argument order (transform, character, hasFloaters, hasMovableFloater,
		// type, targets) must match the subclass constructors, and the id must equal a class name
		// for Type.GetType to find it.
		AreaIndicator areaIndicator = extended ? System.Activator.CreateInstance( System.Type.GetType( id ), new object[]{ instance, character, hasFloaters, hasMovableFloater, buttonFloaterType, targetDictionary } ) as AreaIndicator : new AreaIndicator( instance, character, hasFloaters, buttonFloaterType, hasMovableFloater, targetDictionary );
		// Dictionary.Add throws on a duplicate id.
		indicators.Add( id, areaIndicator );
	}

	public void UpdateIndicators( bool enabled ) {

		if( !Manager<GameManager>.Instance.GameIsReady ) {
			return;
		}

		// Updates continue for an inactive player while fishing; otherwise, or when disabled,
		// everything is cleared.
		if( enabled && ( !Manager<GameManager>.Instance.Player.IsInactive || Manager<GameManager>.Instance.Player.IsFishing ) ) {
			previousPosition = currentPosition;
			previousAngles = currentAngles;
			currentPosition = Manager<GameManager>.Instance.Player.CachedTransform.position;
			currentAngles = Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles;
			UpdateIndicators();

		} else {
			ClearIndicators();
		}
	}

	private Vector3 currentPosition = Vector3.zero;
	private Vector3 previousPosition = Vector3.zero;
	private Vector3 currentAngles = Vector3.zero;
	private Vector3 previousAngles = Vector3.zero;


	public bool DifferentPosition {
		// A squared distance above 0.05 means a move of more than about 0.224 units between
		// updates.
		get { return ( currentPosition - previousPosition ).sqrMagnitude > 0.05f; }
	}

	public bool DifferentAngles {
		// Only a yaw increase of more than 5 degrees counts here.
		get { return ( currentAngles - previousAngles ).y > 5; }
	}

	public bool IsDifferent {
		get { return DifferentPosition || DifferentAngles; }
	}

	private void UpdateIndicators() {

		if( !Manager<GameManager>.Instance.GameIsReady ) {
			return;
		}

		foreach( KeyValuePair<string,AreaIndicator> pair in indicators ) {
			UpdateIndicator( pair.Value );
		}
	}

	public void UpdateIndicator( AreaIndicator indicator ) {

		if( !Manager<GameManager>.Instance.GameIsReady ) {
			return;
		}

		// Each indicator receives its own current target, which subclasses may recompute.
		indicator.Update( indicator.TargetArea );
	}


	public void ClearIndicators() {

		if( !Manager<GameManager>.Instance.GameIsReady ) {
			return;
		}

		// Zeroing these makes the next IsDifferent compare against the origin.
		previousPosition = Vector3.zero;
		previousAngles = Vector3.zero;
		currentPosition = Vector3.zero;
		currentAngles = Vector3.zero;

		foreach( AreaIndicator indicator in indicators.Values ) {
			indicator.Clear();
		}
	}

	public void UpdateIndicatorControllerInput() {
		
		if( !Manager<GameManager>.Instance.GameIsReady || !Manager<GameManager>.Instance.InputSystem.IsControllerAvailable() ) {
			return;
		}

		foreach( KeyValuePair<string,AreaIndicator> pair in indicators ) {
			pair.Value.UpdateControllerInput();
		}
	}

}
