/// <summary>
/// Always viewable stock-market-profit objective; viewing it focuses on the GeckoMale NPC.
/// </summary>
public class StaticDailyChallengeObjectiveStockMarketProfit : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveStockMarketProfit() {
    }

    public override bool CanBeViewed {
        get {
            return true;
        }
    }

    public override void HandleView() {
        FocusOnNPC(NPC.NPCType.GeckoMale);
    }
}
