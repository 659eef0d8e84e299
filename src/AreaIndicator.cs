/*
 * Base class for world markers. It pairs an optional marker Transform with a dictionary of
 * ButtonFloaters. Update moves, shows or hides the marker for a target position and, when floaters
 * are enabled, refreshes them. When no target dictionary entries exist (SingleTarget), one floater
 * is kept under the "Base" key; otherwise each target key gets its own floater. Subclasses compute
 * the position and set showIndicator before calling base.Update, and override UpdateTarget and
 * GetButtonFloater to choose entities and floater types. Vector3.zero means no target throughout.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaIndicator {


	private Transform indicator;
	protected Character character;

	public AreaIndicator( Transform _indicator, Character _character, bool _hasFloaters, ButtonFloater.ButtonFloaterTypes _buttonFloaterType = ButtonFloater.ButtonFloaterTypes.Action, bool _hasMovableFloater = true, Dictionary<string,Entity> _targets = null ) {

		indicator = _indicator;
		character = _character;
		hasFloaters = _hasFloaters;
		buttonFloaterType = _buttonFloaterType;
		targets = _targets;
		hasMovableFloater = _hasMovableFloater;

		if( indicator != null ) {
			// The marker starts hidden until a non-zero target arrives with showIndicator set.
			indicator.gameObject.SetActive( false );
		}
	}

	public Vector3 TargetArea {
		get { return targetArea; }
	}

	public bool SingleTarget {
		get { return targets.IsEmpty(); }
	}

	public bool IndicatorActive {
		get { return indicator.gameObject.activeSelf; }
	}

	public Dictionary<string,ButtonFloater> Floaters {
		get { return floaters; }
	}

	public ButtonFloater Floater {
		// Returns the single-target floater under the base key, or null when none has been
		// created.
		get { return floaters.ContainsKey( baseID ) ? floaters[baseID] : null; }
	}

	protected bool IsTouchOrMouseInteractionAllowed() {
		return Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed();
	}

	protected Vector3 targetArea = Vector3.zero;
	private Vector3 previousArea = Vector3.zero;
	/// <summary>
	/// The marker is drawn 0.025 units above the target position.
	/// </summary>
	private Vector3 heightOffset = new Vector3( 0, 0.025f, 0 );
	private Dictionary<string,ButtonFloater> floaters = new Dictionary<string, ButtonFloater>();
	protected bool showIndicator = false;
	private string baseID = "Base";
	protected ButtonFloater.ButtonFloaterTypes buttonFloaterType;
	protected Dictionary<string,Entity> targets;
	private bool hasFloaters = true;
	protected bool hasMovableFloater;

	public virtual void Update( Vector3 _targetArea = new Vector3() ) {

		if( indicator != null ) {
			UpdateIndicator( _targetArea );
		}

		if( hasFloaters ) {
			UpdateFloaters();
		}

	}

	private void UpdateIndicator( Vector3 _targetArea ) {

		// Keeping the previous area lets the marker move only when the target changes or the
		// marker was hidden.
		previousArea = targetArea;
		targetArea = _targetArea;

		if( targetArea == Vector3.zero || !showIndicator ) {
			ClearIndicator();

		} else if( targetArea != previousArea || !IndicatorActive ) {
			indicator.position = targetArea + heightOffset;

			if( !IndicatorActive ) {
				indicator.gameObject.SetActive( true );
			}
		}
	}

	private void UpdateFloaters() {
		if( SingleTarget ) {
			UpdateTarget();
		} else {
			UpdateTargets();
		}
	}

	protected virtual void UpdateTarget() {
		// also clearing floaters

		Clear( true, false );
	}

	protected virtual void UpdateTarget( string id, Entity entity ) {


		// In single-target mode every id maps to the same key, so a new entity replaces the
		// floater instead of adding one.
		string key = SingleTarget ? baseID : id;

		if( string.IsNullOrEmpty( key ) ) {
			return;
		}

		// A new key is added only for a non-null entity. For an existing key whose entity changed,
		// a null entity hides the floater but leaves the key in place.
		if( !floaters.ContainsKey( key ) ) {
			if( entity != null ) {
				floaters.Add( key, (ButtonFloater) GetButtonFloater( id, entity ) );
			}
		} else if( floaters[key] != null && floaters[key].Entity != entity ) {
			if( entity != null ) {
				floaters[key] = (ButtonFloater) GetButtonFloater( id, entity );
			} else {
				floaters[key].UpdateFloater( null, Vector3.zero );
			}
		}

		if( indicator != null && floaters.ContainsKey( key ) && floaters[key] != null && SingleTarget ) {
			// The floater is repositioned each call unless movable floaters are enabled and it is
			// either a fishing floater or mid-drag. A fishing floater still follows the target
			// while the player is fishing.
			if( !hasMovableFloater || ( ( floaters[key].Type != FloaterObjects.FloaterTypes.FishingButtonFloater && !floaters[key].IsHandlingMovement ) || Manager<GameManager>.Instance.Player.IsFishing ) ) {
				floaters[key].UpdateFloater( entity, targetArea );
			}
		}
	}
		
	protected virtual void UpdateTargets( bool clear = true, HashSet<string> allowedKeys = null ) {

		if( clear ) {
			// Clear(true, true) keeps floaters whose keys remain in targets and removes the rest
			// before the rebuild.
			Clear( true, true );
		}

		foreach( KeyValuePair<string,Entity> pair in targets ) {
			if( allowedKeys.IsEmpty() || allowedKeys.Contains( pair.Key ) ) {
				UpdateTarget( pair.Key, pair.Value );
			}
		}
	}

	protected virtual ButtonFloater GetButtonFloater( string id, Entity entity, bool suggested = false ) {
		return entity.FloaterData.Add( FloaterObjects.FloaterTypes.AnimatedButtonFloater, id, ButtonFloater.ButtonFloaterTypes.Action, suggested ) as ButtonFloater;
	}

	public bool HasTarget( Entity entity ) {

		if( targets == null ) {
			return false;
		}

		foreach( KeyValuePair<string,Entity> pair in targets ) {
			if( pair.Value == entity ) {
				return true;
			}
		}

		return false;
	}


	private void RemoveFloater( string key ) {
		// A key holding null is not removed here.
		if( floaters[key] != null ) {
			floaters[key].UpdateFloater( null, Vector3.zero );
			floaters.Remove( key );
		}
	}

	/// <summary>
	/// Clear the indicator and floaters
	/// </summary>
	/// <param name="clearIndicator">Clear the indicator</param>
	/// <param name="skipFloaters">Clear all except for floaters that are currently targeted</param>
	public void Clear( bool clearIndicator = true, bool skipFloaters = false ) {

		// While the player's handle path targets this indicator, clearing is skipped so the path
		// keeps its target.
		if( Manager<GameManager>.Instance.Player.HandlePath.IsCurrentSettingsTarget( this ) ) {
			return;
		}

		previousArea = Vector3.zero;
		targetArea = Vector3.zero;

		if( clearIndicator ) {
			ClearIndicator();
		}

		if( hasFloaters ) {
			ClearFloaters( skipFloaters );
		}

	}

	public void ClearIndicator() {
		
		if( indicator != null && IndicatorActive ) {
			indicator.gameObject.SetActive( false );
		}

	}

	private void ClearFloaters( bool skipFloaters = false, Entity target = null ) {

		if( floaters.IsEmpty() ) {
			return;
		}

		List<string> removeKeys = new List<string>( floaters.Keys );

		removeKeys = removeKeys.FindAll( ( string key ) => {
			// Without skipFloaters, every key is removed. With targets filled, keys missing from
			// targets are removed. With no targets and a given target entity, floaters for other
			// entities are removed.
			return !targets.IsFilled() && target != null && floaters[key].Entity != target || !skipFloaters || targets.IsFilled() && !targets.ContainsKey( key );
		} );

		foreach( string key in removeKeys ) {
			RemoveFloater( key );
		}
	}

	/// <summary>
	/// Hook for controller input; the base does nothing.
	/// </summary>
	public virtual void UpdateControllerInput() {}
}
