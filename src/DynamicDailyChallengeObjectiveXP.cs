/// <summary>
/// Experience objective whose target amount is scaled to LevelManager.XPLeft. IsAvailable captures
/// that value, and GetAmount later uses it to bound the random range.
/// </summary>
public class DynamicDailyChallengeObjectiveXP : DynamicDailyChallengeObjective {
    private int availableXp;

    public DynamicDailyChallengeObjectiveXP() {
    }

    public override bool IsAvailable {
        get {
            availableXp = Manager<LevelManager>.Instance.XPLeft;
            return availableXp >= IntExtensions.Min(specificAmountRange[0], specificRoundFactor);
        }
    }

    protected override int GetAmount(int[] array, int roundFactor) {
        // The random value is rounded to the nearest multiple of roundFactor: 137 with factor 50
        // gives 2.74, which rounds to 3, so 150.
        return IntExtensions.Min(UnityEngine.Mathf.RoundToInt((float)UnityEngine.Random.Range(array[0], IntExtensions.Max(array[1], availableXp)) / (float)roundFactor) * roundFactor, roundFactor);
    }
}
