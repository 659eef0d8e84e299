/// <summary>
/// Farm objective that matches items by ID or, for Category, any Flora seedbox item. The badge and
/// catalogue checks follow that split, and viewing opens the catalogue.
/// </summary>
public class StaticDailyChallengeObjectiveFarm : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveFarm.FilterTypes filterType;
    [UnityEngine.SerializeField] protected string id = string.Empty;

    public StaticDailyChallengeObjectiveFarm() {
    }

    public override bool IsMatch(Entity entity) {
        // Entities without an Item never match.
        if (entity.Item == null) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectiveFarm.FilterTypes.Specific:
            return entity.Item.Data.ID == id;
        case StaticDailyChallengeObjectiveFarm.FilterTypes.Category:
            // Category requires the item's current stage to be Flora of the Seedbox flora type.
            return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Flora && entity.Item.CurrentStage.FloraData.FloraType == ItemFloraData.FloraTypes.Seedbox;
        default:
            // Filter values other than Specific and Category fall back to the base rule.
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveFarm.FilterTypes.Specific:
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
            break;
        case StaticDailyChallengeObjectiveFarm.FilterTypes.Category:
            // The Category badge uses the fixed "Seedbox" key.
            dailyChallengeBadge.UpdateObject("Seedbox");
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific needs the item in the catalogue; Category needs the "Flora,Seedbox" tab.
            return filterType == StaticDailyChallengeObjectiveFarm.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component) : HasCatalogueTab("Flora,Seedbox");
        }
    }

    public override void HandleView() {
        FocusInCatalogue();
    }

    public enum FilterTypes : int {
        Specific = 0,
        Category = 1,
    }
}
