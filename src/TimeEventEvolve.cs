/*
 * Runs a timed plant evolution over one or more plants. SetEvent links each entity's Plant to this
 * event and makes the first plant the creator and progress-bar owner. Completion swaps the CLOCK
 * floater for TICK. AutomaticComplete, which ManualComplete also calls, awards XP, animates the
 * first plant into its next stage and destroys the others. Cost methods read the first plant's
 * current stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeEventEvolve : TimeEvent {

    List<Plant> plants = new List<Plant>();

	public TimeEventEvolve(string _date, int _duration) : base(_date, _duration) {

		this.clearOnComplete = false;
	}

    public List<Plant> Plants { get { return this.plants; } }

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

        // The plant list is not reset here; only Clear empties it.
        foreach (Entity entity in entities) {

            this.plants.Add(entity.Plant);
            this.plants.Last().GameEvent = this;
            this.plants.Last().GameEventID = id;
        }

        this.plants.First().EventCreator = true;

        this.InitializeProgressBar(this.plants.First());
	}

    public override void HandleLevelUp() {

        this.HandleComplete();
    }

    public override void HandleComplete() {

        // The complete flag makes the floater swap and base completion happen once.
        if (!complete) {

            this.plants.First().FloaterData.Remove("CLOCK", true);
            this.plants.First().FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "TICK", ButtonFloater.ButtonFloaterTypes.Action, false, false);

            base.HandleComplete();
        }
    }

	public override void AutomaticComplete() {

        this.plants.First().FloaterData.Remove("TICK", true);

        Manager<LevelManager>.Instance.AddXP(1, true, false);

		GameResources.InitAnimation(new string[] { "crop_stageend", "crop_nextstage" }, AnimateObject.AnimationMode.EvolvePlant, this.plants.First().gameObject, Vector3.zero, 0.0f);

        // Starts at 1 so the first plant, which evolves, is not destroyed.
        for (int i = 1; i < this.plants.Count; i++) {
		    GameResources.InitAnimation("crop_stageend", AnimateObject.AnimationMode.DestroyPlant, this.plants[i].gameObject, Vector3.zero, 0.0f);
        }
	}

    public override void ManualComplete() {

        this.AutomaticComplete();

        base.ManualComplete();
    }

	/// <summary>
	/// Unlinks every plant before emptying the list, so no plant keeps pointing at a cleared event.
	/// </summary>
	public override void Clear() {

        foreach (Plant plant in this.plants) {

            plant.GameEvent = null;
            plant.GameEventID = string.Empty;
            plant.EventCreator = false;
        }

		this.plants.Clear();

		base.Clear();
	}

    public override int SpeedUpsRequired(bool processed = false) {

        // When processed, the cost shrinks with progress and rounds up: 5 speed-ups with elapsed
        // 30 of duration 120 gives 5 - 0.25*5 = 3.75, so 4.
        return processed ? Mathf.CeilToInt(this.plants.First().CurrentStage.SpeedUpsRequired - (elapsed / duration) * this.plants.First().CurrentStage.SpeedUpsRequired) : this.plants.First().CurrentStage.SpeedUpsRequired;
    }

    public override int PearlsRequired(bool processed = false) {

        return processed ? Mathf.CeilToInt(this.plants.First().CurrentStage.PearlsRequired - (elapsed / duration) * this.plants.First().CurrentStage.PearlsRequired) : this.plants.First().CurrentStage.PearlsRequired;
    }

	public override int GemsRequired(bool processed = false) {

        // Gems are the pearl cost times 250: 2 pearls give 500, and 250 at half elapsed.
        int gems = this.plants.First().CurrentStage.PearlsRequired * 250;

        return processed ? Mathf.CeilToInt(gems - (elapsed / duration) * gems) : gems;
	}
}
