/// <summary>
/// Quest objective that adds nothing to the base static objective's behaviour.
/// </summary>
public class StaticDailyChallengeObjectiveQuests : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveQuests() {
    }
}
