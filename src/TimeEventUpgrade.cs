/*
 * Times a structure upgrade. SetEvent links the first entity's structure as creator and attaches
 * the progress bar. Completion swaps CLOCK for TICK. AutomaticComplete, also reached through
 * ManualComplete, awards XP, unlinks the structure, drops a player collision with any in-progress
 * door, starts the completion animation and re-enables collision. Paid speed-ups are ignored while
 * that animation is stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeEventUpgrade : TimeEvent {

	Structure structure;

	public TimeEventUpgrade(string _date, int _duration) : base(_date, _duration) {

		this.clearOnComplete = false;
	}

	public override void SetEvent(TimeEventTypes timeEventType, params Entity[] entities) {

		base.SetEvent(timeEventType, entities);

		// Only the first entity's structure is used.
		this.structure = entities[0].Structure;
		this.structure.GameEvent = this;
		this.structure.GameEventID = id;
		this.structure.EventCreator = true;

        this.InitializeProgressBar(structure);
	}

	public override void HandleComplete() {

		// The complete flag makes the floater swap and base completion happen once.
		if (!complete) {

            this.structure.FloaterData.Remove("CLOCK", true);
            this.structure.FloaterData.Add(FloaterObjects.FloaterTypes.BasicFloater, "TICK", ButtonFloater.ButtonFloaterTypes.Action, false, false);

			base.HandleComplete();
		}
	}

	public override void AutomaticComplete() {

        this.structure.FloaterData.Remove("TICK", true);

        Manager<LevelManager>.Instance.AddXP(1, true, false);

		// The structure is unlinked here, at completion, so Clear only has to drop the reference.
		this.structure.GameEvent = null;
		this.structure.GameEventID = string.Empty;
		this.structure.EventCreator = false;

        // Runs only when the in-progress child exists and has a Door child; that door's component
        // is then taken out of the player's colliding entities.
        if (this.structure.CurrentStage.StructureInProgressChild != null && this.structure.CurrentStage.StructureInProgressChild.FindChild("Door") != null) {
            Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(this.structure.CurrentStage.StructureInProgressChild.FindChild("Door").GetComponent<Door>());
        }

		// Keeping the animation in ObjectAnimation is what makes the Enhance overrides below
		// refuse further speed-ups.
		this.structure.ObjectAnimation = GameResources.InitAnimation(new string[] { "crop_stageend", "crop_nextstage" }, AnimateObject.AnimationMode.UpgradeStructureComplete, this.structure.gameObject, Vector3.zero, 0.0f);
        this.structure.EnableCollision();
	}

    public override void ManualComplete() {

        this.AutomaticComplete();

        base.ManualComplete();
    }

	public override void Clear() {

		this.structure = null;

		base.Clear();
	}

    public override void EnhanceWithPearls() {

        // Each enhancement is forwarded to the base only while no completion animation is stored.
        if (this.structure.ObjectAnimation == null) {

            base.EnhanceWithPearls();
        }
    }

    public override void EnhanceWithGems() {

        if (this.structure.ObjectAnimation == null) {

            base.EnhanceWithGems();
        }
    }

    public override void EnhanceWithSpeedUps() {

        if (this.structure.ObjectAnimation == null) {

            base.EnhanceWithSpeedUps();
        }
    }

	public override int SpeedUpsRequired(bool processed = false) {

        // When processed, costs shrink with progress and round up: 3 speed-ups at elapsed 40 of
        // duration 120 gives 2.
        return processed ? Mathf.CeilToInt(this.structure.CurrentStage.SpeedUpsRequired - (elapsed / duration) * this.structure.CurrentStage.SpeedUpsRequired) : this.structure.CurrentStage.SpeedUpsRequired;
	}

    public override int PearlsRequired(bool processed = false) {

        return processed ? Mathf.CeilToInt(this.structure.CurrentStage.PearlsRequired - (elapsed / duration) * this.structure.CurrentStage.PearlsRequired) : this.structure.CurrentStage.PearlsRequired;
    }

	public override int GemsRequired(bool processed = false) {

        // Gems are the pearl cost times 250, so 4 pearls give 1000.
        int gems = this.structure.CurrentStage.PearlsRequired * 250;

        return processed ? Mathf.CeilToInt(gems - (elapsed / duration) * gems) : gems;
	}
}
