/// <summary>
/// Collect objective that matches held items by ID or by category. When started fresh, Activate
/// seeds progress by passing every matching item already held through IsMatch and adding its stack
/// count. IsMatch then counts only items that have a positive effective stack count. The badge and
/// catalogue checks follow filterType, and viewing opens the catalogue.
/// </summary>
public class StaticDailyChallengeObjectiveCollect : StaticDailyChallengeObjective {
    [UnityEngine.SerializeField] protected StaticDailyChallengeObjectiveCollect.FilterTypes filterType;
    [UnityEngine.SerializeField] protected string id = string.Empty;
    [UnityEngine.SerializeField] private ItemCategoryData category = new ItemCategoryData();

    public StaticDailyChallengeObjectiveCollect() {
    }

    public override void Activate(bool fromData) {
        base.Activate(fromData);
        // Seeding is skipped when restoring from data, so existing holdings are counted only once.
        if (!fromData) {
            // Specific scans only the collection of that item's data; any other filter scans the
            // whole inventory.
            ItemCollection collection = filterType == StaticDailyChallengeObjectiveCollect.FilterTypes.Specific ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.Data.Collection : Manager<GameManager>.Instance.ItemSystem.Inventory;
            ListExtensions.HandleAction<Item>(collection.Objects, new System.Predicate<Item>((Item i) => {
                return IsMatch(i);
            } ), new System.Action<Item>((Item i) => {
                // Each matching item adds its effective stack count, so an item held 3 times adds
                // 3.
                Add(i.CurrentStage.InventoryData.EffectiveStacks(), i);
            } ));
        }
    }

    public override bool IsMatch(Entity entity) {
        // An item with zero or negative effective stacks never matches, so empty entries add no
        // progress.
        if (entity.Item == null || !IntExtensions.IsPositive(entity.Item.CurrentStage.InventoryData.EffectiveStacks())) {
            return false;
        }
        // Filter values other than Specific and Category fall back to the base rule.
        switch (filterType) {
        case StaticDailyChallengeObjectiveCollect.FilterTypes.Specific:
            return entity.Item.Data.ID == id;
        case StaticDailyChallengeObjectiveCollect.FilterTypes.Category:
            return category.IsMatch(entity.Item);
        default:
            return base.IsMatch(entity);
        }
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch (filterType) {
        case StaticDailyChallengeObjectiveCollect.FilterTypes.Specific:
            // The Specific badge shows the item resource registered under id.
            dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
            break;
        case StaticDailyChallengeObjectiveCollect.FilterTypes.Category:
            // The Category badge is keyed by the last entry of the category list.
            dailyChallengeBadge.UpdateObject(ListExtensions.Last<string>(category.GetCategories()));
            break;
        }
    }

    public override bool CanBeViewed {
        get {
            // Specific needs the item in the catalogue; otherwise the category path tab must
            // exist.
            return filterType == StaticDailyChallengeObjectiveCollect.FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component) : HasCatalogueTab(category.Path);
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
