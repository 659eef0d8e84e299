/*
 * Ties a starter-pack timer to StarterPackManager: it starts inactive, SetEvent activates the pack
 * under this event's id, and Clear deactivates it before the base clear.
 */
using UnityEngine;

public class TimeEventStarterPack : TimeEvent {

	public TimeEventStarterPack(string _date, int _duration) : base(_date, _duration) {

		this.isActive = false;
	}

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

		Manager<StarterPackManager>.Instance.ActivateStarterPack(this.id, this);
	}

	public override void Clear() {

		Manager<StarterPackManager>.Instance.DeactivateStarterPack(this.id);

		base.Clear();
	}
}
