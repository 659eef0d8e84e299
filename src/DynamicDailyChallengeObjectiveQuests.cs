/// <summary>
/// Objective that is always available and overrides nothing else from its base.
/// </summary>
public class DynamicDailyChallengeObjectiveQuests : DynamicDailyChallengeObjective
{
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
    }
}
