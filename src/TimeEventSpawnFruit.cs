/*
 * Times fruit production on a single plant. SetEvent links the first entity's plant as creator and
 * attaches the progress bar. Completion swaps the CLOCK floater for TICK. AutomaticComplete, also
 * reached through ManualComplete, awards XP, spawns fruit, advances the plant's stage and marks it
 * active. Clear unlinks the plant, and the cost methods scale its current stage's costs by
 * remaining time.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeEventSpawnFruit : TimeEvent {

	Plant plant;

	public TimeEventSpawnFruit(string _date, int _duration) : base(_date, _duration) {

		this.clearOnComplete = false;
	}

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

		// Only the first entity is used; any others passed in are ignored.
		this.plant = entities.First().Plant;
		this.plant.GameEvent = this;
		this.plant.GameEventID = id;
		this.plant.EventCreator = true;

        this.InitializeProgressBar(plant);
	}

    public override void HandleLevelUp() {

        this.HandleComplete();
    }

    public override void HandleComplete() {

        // The complete flag makes the floater swap and base completion happen once.
        if (!complete) {

            this.plant.FloaterData.Remove("CLOCK", true);
            this.plant.FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "TICK", ButtonFloater.ButtonFloaterTypes.Action, false, false);

            base.HandleComplete();
        }
    }

	public override void AutomaticComplete() {

        this.plant.FloaterData.Remove("TICK", true);

        Manager<LevelManager>.Instance.AddXP(1, true, false);
        // Fruit is spawned before CompleteStage advances the plant.
        this.plant.FruitTree.SpawnFruit(true);
        this.plant.CompleteStage();

        this.plant.Inactive = false;
	}

    public override void ManualComplete() {

        this.AutomaticComplete();

        base.ManualComplete();
    }

	public override void Clear() {

		// The null check lets Clear run more than once, or before SetEvent.
		if (this.plant != null) {

			this.plant.GameEvent = null;
			this.plant.GameEventID = string.Empty;
			this.plant.EventCreator = false;
			this.plant = null;
		}

		base.Clear();
	}

	public override int SpeedUpsRequired(bool processed = false) {

		// When processed, costs shrink with progress and round up: 4 speed-ups at elapsed 60 of
		// duration 120 gives 2.
		return processed ? Mathf.CeilToInt(this.plant.CurrentStage.SpeedUpsRequired - (elapsed / duration) * this.plant.CurrentStage.SpeedUpsRequired) : this.plant.CurrentStage.SpeedUpsRequired;
	}

    public override int PearlsRequired(bool processed = false) {

        return processed ? Mathf.CeilToInt(this.plant.CurrentStage.PearlsRequired - (elapsed / duration) * this.plant.CurrentStage.PearlsRequired) : this.plant.CurrentStage.PearlsRequired;
    }

	public override int GemsRequired(bool processed = false) {

        // Gems are the pearl cost times 250, e.g. 3 pearls give 750, and 375 at half elapsed.
        int gems = this.plant.CurrentStage.PearlsRequired * 250;

        return processed ? Mathf.CeilToInt(gems - (elapsed / duration) * gems) : gems;
	}
}
