/// <summary>
/// Objective that is always available and viewable; viewing it focuses on the NPC of type
/// GeckoMale.
/// </summary>
public class DynamicDailyChallengeObjectiveStockMarketProfit : DynamicDailyChallengeObjective
{
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
    }

    public override bool CanBeViewed
    {
        get
        {
            return true;
        }
    }

    public override void HandleView()
    {
        this.FocusOnNPC(NPC.NPCType.GeckoMale);
    }
}
