/// <summary>
/// Catch objective that matches items by ID or by collectable type, chosen by filterType. The badge
/// follows the same choice.
/// </summary>
public class StaticDailyChallengeObjectiveCatch : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveCatch.FilterTypes filterType;
    [UnityEngine.SerializeField] private ItemCollectableData.CollectableTypes collectableType;
    [UnityEngine.SerializeField] protected string id = string.Empty;

    public StaticDailyChallengeObjectiveCatch() {
    }

    public override bool IsMatch(Entity entity) {
        // Entities without an Item never match.
        if (entity.Item == null) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectiveCatch.FilterTypes.Specific:
            return entity.Item.Data.ID == id;
        case StaticDailyChallengeObjectiveCatch.FilterTypes.Category:
            // Category requires the item's current stage to be a Collectable of the configured
            // collectableType.
            return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && entity.Item.CurrentStage.CollectableData.CollectableType == collectableType;
        default:
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveCatch.FilterTypes.Specific:
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
            break;
        case StaticDailyChallengeObjectiveCatch.FilterTypes.Category:
            // The Category badge is keyed by the enum name of collectableType.
            dailyChallengeBadge.UpdateObject(collectableType.ToString());
            break;
        }
    }

    public enum FilterTypes : int {
        Specific = 0,
        Category = 1,
    }
}
