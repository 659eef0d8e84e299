/// <summary>
/// Forwards one objective type's progress events to the daily challenges. UpdateObjectives does
/// nothing while the intro tutorial runs unfinished. Otherwise it calls UpdateProgress on each
/// unlocked active challenge whose objective has this handler's type. It calls HandleComplete on
/// each of those whose objective is then completed, and finally refreshes the in-game daily
/// challenge button.
/// </summary>
public class DailyChallengeObjectiveHandler {
    private DailyChallengeObjective.ObjectiveTypes objectiveType;

    public DailyChallengeObjectiveHandler(DailyChallengeObjective.ObjectiveTypes objectiveType) { this.objectiveType = objectiveType; }

    public void UpdateObjectives(DailyChallengeObjective.UpdateTypes updateType, int amount = 1, Entity entity = null) {
        if(Manager<TutorialManager>.Instance.IntroTutorial && !Manager<TutorialManager>.Instance.TutorialCompleted)
            return;

        foreach(DailyChallenge dailyChallenge in Manager<DailyChallengeManager>.Instance.ActiveDailyChallenges) {
            if(dailyChallenge.IsUnlocked && dailyChallenge.DailyChallengeObjective.ObjectiveType == objectiveType) {
                dailyChallenge.DailyChallengeObjective.UpdateProgress(updateType, amount, entity);

                if(dailyChallenge.DailyChallengeObjective.IsCompleted)
                    dailyChallenge.HandleComplete();
            }
        }

        Manager<MenuManager>.Instance.InGameMenu.DailyChallengeButton.UpdateButton();
    }
}
