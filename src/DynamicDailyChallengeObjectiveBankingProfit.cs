/// <summary>
/// An always-available objective whose view action focuses on the GeckoFemale NPC.
/// </summary>
public class DynamicDailyChallengeObjectiveBankingProfit : DynamicDailyChallengeObjective {
    public override bool IsAvailable { get { return true; } }
    public override bool CanBeViewed { get { return true; } }

    public override void HandleView() { FocusOnNPC(NPC.NPCType.GeckoFemale); }
}
