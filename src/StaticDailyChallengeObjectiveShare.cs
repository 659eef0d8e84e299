/// <summary>
/// Share objective that adds nothing to the base static objective's behaviour.
/// </summary>
public class StaticDailyChallengeObjectiveShare : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveShare() {
    }
}
