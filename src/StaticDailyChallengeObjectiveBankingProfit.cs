/// <summary>
/// Always viewable banking-profit objective; viewing it focuses on the GeckoFemale NPC.
/// </summary>
public class StaticDailyChallengeObjectiveBankingProfit : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveBankingProfit() {
    }

    public override bool CanBeViewed {
        get {
            return true;
        }
    }

    public override void HandleView() {
        FocusOnNPC(NPC.NPCType.GeckoFemale);
    }
}
