/// <summary>
/// Level-up objective, offered only while the player has not reached the level cap.
/// </summary>
public class StaticDailyChallengeObjectiveLevelUp : StaticDailyChallengeObjective {

    public StaticDailyChallengeObjectiveLevelUp() {
    }

    public override bool IsAvailable {
        get {
            return base.IsAvailable && !Manager<LevelManager>.Instance.ReachedCap;
        }
    }
}
