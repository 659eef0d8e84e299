/// <summary>
/// Base for fixed objectives, each offered only until it is completed. StaticObjectiveTypes lists
/// their kinds.
/// </summary>
public class StaticDailyChallengeObjective : DailyChallengeObjective {

    public StaticDailyChallengeObjective() {
    }

    public override bool IsAvailable {
        get {
            return !isCompleted;
        }
    }

    /// <summary>
    /// The numbers skip values, so a new kind needs an explicit value that differs from every
    /// existing one.
    /// </summary>
    public enum StaticObjectiveTypes : int {
        BankingProfit = 0,
        Invite = 3,
        LevelUp = 4,
        Quests = 5,
        Share = 6,
        StockMarketProfit = 7,
        Bury = 9,
        Catch = 10,
        Collect = 11,
        Decorate = 13,
        Evolve = 16,
        Farm = 17,
        Harvest = 18,
        Purchase = 20,
    }
}
