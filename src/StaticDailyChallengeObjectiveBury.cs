/// <summary>
/// Bury objective that matches items either by one item ID or by an ItemCategoryData category,
/// chosen by filterType. The same choice drives IsMatch, the badge image and whether the catalogue
/// can show the target. Viewing the objective opens the catalogue.
/// </summary>
public class StaticDailyChallengeObjectiveBury : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveBury.FilterTypes filterType;
    [UnityEngine.SerializeField] protected string id = string.Empty;
    [UnityEngine.SerializeField] private ItemCategoryData category = new ItemCategoryData();

    public StaticDailyChallengeObjectiveBury() {
    }

    public override bool IsMatch(Entity entity) {
        // Entities that carry no Item never match, whatever the filter.
        if (entity.Item == null) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectiveBury.FilterTypes.Specific:
            return entity.Item.Data.ID == id;
        case StaticDailyChallengeObjectiveBury.FilterTypes.Category:
            return category.IsMatch(entity.Item);
        // Filter values other than Specific and Category fall back to the base rule.
        default:
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveBury.FilterTypes.Specific:
            // The Specific badge shows the item resource registered under id.
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
            break;
        case StaticDailyChallengeObjectiveBury.FilterTypes.Category:
            // The Category badge is keyed by the last entry of the category list.
            dailyChallengeBadge.UpdateObject(ListExtensions.Last<string>(category.GetCategories()));
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific needs the item itself in the catalogue; otherwise the tab at the category
            // path must exist.
            return filterType == StaticDailyChallengeObjectiveBury.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component) : HasCatalogueTab(category.Path);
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
