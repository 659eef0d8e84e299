/*
 * Ploughs a tile. Initialize cancels when there is no target; otherwise it plays the ploughing
 * animation, cut to 67.5% of its length. Handle marks the rounded tile's farm data as ploughed and
 * updates the quest and daily-challenge plough objectives. It then logs and informs the tutorial.
 */
using UnityEngine;

public class ActionPloughing : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (!(targetPosition == Vector3.zero))
		{
			animation = "ploughing";
			length = character.AnimationComponent.Length(animation) * 0.675f;
		}
		else
		{
			character.Cancel();
		}
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ExteriorWorldData.FarmDataLayer[Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z)].Ploughed = true;
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Plough, Objective.UpdateTypes.Add);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Plough, DailyChallengeObjective.UpdateTypes.Add, 1, null);
		Manager<TutorialManager>.Instance.Log("Handle actionPloughing");
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.Action, TutorialStepCompleteConditionAction.ActionTypes.Ploughing, true, targetPosition);
		base.Handle();
	}
}
