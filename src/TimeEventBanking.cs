/*
 * Binds a banking timer to the bank system: SetEvent registers it as BankSystem.TimeEvent, and
 * Clear unregisters it before the base clear. The constructor sets clearOnComplete to false.
 */
using UnityEngine;

public class TimeEventBanking : TimeEvent {

	public TimeEventBanking(string _date, int _duration) : base(_date, _duration) {

		this.clearOnComplete = false;
	}

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

		Manager<GameManager>.Instance.BankSystem.TimeEvent = this;
	}

	public override void Clear() {

		Manager<GameManager>.Instance.BankSystem.TimeEvent = null;

		base.Clear();
	}
}
