/*
 * A tutorial step part that, after the base step runs, pushes the current tutorial target's timed
 * event forward by its full duration when that target is a Plant.
 */
using UnityEngine;

public class TutorialStepPartEvolve : TutorialStepExecutePart
{
	#region MonoBehaviour
	#endregion

	#region Initialization

	public override void Execute(bool priority)
	{
        base.Execute(priority);

        // Deal with Plants
        Plant plant = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity as Plant;
        if(plant != null)
        {
            // The cast throws if the plant's GameEvent is not a TimeEvent.
            TimeEvent evt = (TimeEvent)plant.GameEvent;
            evt.Enhance(evt.Duration, false);
        }
	}
    #endregion

	#region Getters

	#endregion

	#region Callbacks

	#endregion

	#region Coroutines
	#endregion
}
