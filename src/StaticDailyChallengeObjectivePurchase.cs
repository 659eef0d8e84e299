/// <summary>
/// Purchase objective that matches items by one ID or by an ItemCategoryData category, chosen by
/// filterType. The badge and catalogue visibility follow the same split, and viewing opens the
/// catalogue.
/// </summary>
public class StaticDailyChallengeObjectivePurchase : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectivePurchase.FilterTypes filterType;
    [UnityEngine.SerializeField] protected string id = string.Empty;
    [UnityEngine.SerializeField] private ItemCategoryData category = new ItemCategoryData();

    public StaticDailyChallengeObjectivePurchase() {
    }

    public override bool IsMatch(Entity entity) {
        // Entities without an Item never match.
        if (entity.Item == null) {
            return false;
        }
        switch (filterType) {
        case StaticDailyChallengeObjectivePurchase.FilterTypes.Specific:
            return entity.Item.Data.ID == id;
        case StaticDailyChallengeObjectivePurchase.FilterTypes.Category:
            return category.IsMatch(entity.Item);
        default:
            // Filter values other than Specific and Category fall back to the base rule.
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectivePurchase.FilterTypes.Specific:
            // The Specific badge shows the item resource registered under id.
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
            break;
        case StaticDailyChallengeObjectivePurchase.FilterTypes.Category:
            // The Category badge is keyed by the last entry of the category list.
            dailyChallengeBadge.UpdateObject(ListExtensions.Last<string>(category.GetCategories()));
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific needs the item in the catalogue; otherwise the tab at the category path
            // must exist.
            return filterType == StaticDailyChallengeObjectivePurchase.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component) : HasCatalogueTab(category.Path);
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
