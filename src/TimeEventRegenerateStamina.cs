/*
 * Regenerates player stamina on a repeating timer registered on the stamina object. A level-up
 * fills stamina and refreshes the equipment button. Each completion credits the intervals that
 * have passed and restarts timing from now.
 */
using UnityEngine;

public class TimeEventRegenerateStamina : TimeEvent {

    Item item;

    public TimeEventRegenerateStamina(string _date, int _duration) : base(_date, _duration) {}

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

		Manager<DataManager>.Instance.PlayerData.Stamina.GameEvent = this;
	}

	public override void HandleLevelUp() {

		Manager<DataManager>.Instance.PlayerData.Stamina.Fill(false);

        Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(Manager<GameManager>.Instance.Player.EquipedItem);
	}

	public override void HandleComplete() {

		// Credits whole intervals only: elapsed 250 with duration 100 adds 2. All timers are then
		// reset, so the leftover 50 is not carried over.
		Manager<DataManager>.Instance.PlayerData.Stamina.AddStamina(Mathf.FloorToInt(elapsed / duration));

		date = TimeData.DateAndTime;
        initTime = Time.realtimeSinceStartup;
		baseElapsed = 0.0f;
		elapsed = 0.0f;
	}
}
