/*
 * Objective to bury either one specific item or any item of one category, drawn from purchasable
 * items that are buriable and not farmable. Reading IsAvailable picks the filter type at random
 * and caches the matching item or category list. A later fresh CreateObjective draws from that
 * list, so availability must be checked before activation. The choice is saved as FilterType plus
 * ID or Category, and IsValid rechecks a saved choice against what is currently available.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjectiveBury : DynamicDailyChallengeObjective {
    public enum FilterTypes { Specific, Category }

    [SerializeField] protected List<ItemCategoryData> categories = new List<ItemCategoryData>();
    [SerializeField, HideInInspector] protected int[] categoryAmountRange = new int[] { 1, 1 };
    [SerializeField, HideInInspector] protected int categoryRoundFactor = 1;
    protected FilterTypes filterType;
    protected string id = string.Empty;

    private ItemCategoryData category = new ItemCategoryData();
    private List<Item> availableItems;
    private List<DynamicQuestCategory> availableCategories;

    /// <summary>
    /// Items must be purchasable with these flags, buriable at their current stage and not
    /// farmable.
    /// </summary>
    private System.Predicate<Item> match = new System.Predicate<Item>(delegate(Item i) { return i.Data.IsPurchasable(false, true, true, false) && i.CurrentStage.IsBuriable && !i.CurrentStage.IsFarmable; });

    /// <summary>
    /// Each filter type has its own amount range and rounding factor.
    /// </summary>
    public override int Amount { get { return filterType == FilterTypes.Specific ? GetAmount(specificAmountRange, specificRoundFactor) : GetAmount(categoryAmountRange, categoryRoundFactor); } }
    public override bool IsAvailable { get { return HasAvailableFilterType; } }

    /// <summary>
    /// Reads the filter type from the given table instead of the field, so a saved entry can be
    /// judged before it is loaded.
    /// </summary>
    public override bool IsValid(Hashtable saveData) {
        FilterTypes filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch(filterType) {
            case (FilterTypes.Specific):
                availableItems = GetAvailableItemIds(match, categories);
                return availableItems.IsFilled() && availableItems.Find(delegate(Item i) { return i.ID == saveData.Get("ID"); }) != null;
            case (FilterTypes.Category):
                ItemCategoryData category = new ItemCategoryData(saveData.Get("Category"));
                availableCategories = GetAvailableItemCategories(match, categories);
                return availableCategories.IsFilled() && availableCategories.Find(delegate(DynamicQuestCategory c) { return c.Path == category.Path; }) != null;
        }

        return false;
    }
    private bool HasAvailableFilterType {
        get {
            // Tries filter types in random order and drops each unavailable one. The field is left
            // on the first that works.
            List<FilterTypes> filterTypes = new List<FilterTypes>((FilterTypes[])System.Enum.GetValues(typeof(FilterTypes)));
            while(filterTypes.IsFilled()) {
                filterType = filterTypes.RandomEntry();
                if(IsFilterTypeAvailable) {
                    return true;
                }
                else {
                    filterTypes.Remove(filterType);
                }
            }

            return false;
        }
    }
    private bool IsFilterTypeAvailable {
        get {
            switch(filterType) {
                case (FilterTypes.Category):
                    // The assignment inside the test keeps the list for CreateObjective.
                    return (availableCategories = GetAvailableItemCategories(match, categories)).IsFilled();
                case (FilterTypes.Specific):
                    return (availableItems = GetAvailableItemIds(match, categories)).IsFilled();
                default:
                    return false;
            }
        }
    }

    protected override void CreateObjective(Hashtable saveData = null) {
        // The amount roll reads filterType as it stands, so for a fresh objective it uses the type
        // that IsAvailable chose.
        base.CreateObjective();
        if(saveData.IsFilled()) filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch(filterType) {
            case (FilterTypes.Specific):
                // A fresh pick draws from availableItems, which only IsFilterTypeAvailable or
                // IsValid fills.
                id = saveData.IsFilled() ? saveData.Get("ID") : GetRandomItemId(availableItems);
                break;
            case (FilterTypes.Category):
                category = saveData.IsFilled() ? new ItemCategoryData(saveData.Get("Category")) : GetRandomItemCategory(availableCategories, categories);
                break;
        }
    }

    public override bool IsMatch(Entity entity) {
        // Entities without an item never count toward this objective.
        if(entity.Item == null)
            return false;

        switch(filterType) {
            case (FilterTypes.Specific):
                return entity.Item.Data.ID == id;
            case (FilterTypes.Category):
                return category.IsMatch(entity.Item);
        }

        return base.IsMatch(entity);
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch(filterType) {
            case (FilterTypes.Specific):
                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
                break;
            case (FilterTypes.Category):
                // The badge and the target texts use the last entry of the category's list of
                // categories.
                dailyChallengeBadge.UpdateObject(category.GetCategories().Last());
                break;
        }
    }

    public override string TargetId {
        get {
            switch(filterType) {
                case (FilterTypes.Specific):
                    return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.LocalizedDisplayName : string.Empty;
                case (FilterTypes.Category):
                    return category.GetCategories().Last().ToLower();
            }

            return base.TargetId;
        }
    }

    public override string TargetPlural {
        get {
            switch(filterType) {
                case (FilterTypes.Specific):
                    return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.LocalizedDisplayNamePlural : string.Empty;
                case (FilterTypes.Category):
                    return category.GetCategories().Last().ToLower().Pluralize(2);
            }

            return base.TargetPlural;
        }
    }
    /// <summary>
    /// Also stores targetItem, which HandleView needs for FocusInCatalogue.
    /// </summary>
    public override bool CanBeViewed { get { return filterType == FilterTypes.Specific ? HasCatalogueItem(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component) : HasCatalogueTab(category.Path); } }

    public override void HandleView() { FocusInCatalogue(); }

    public override Hashtable GetData() {
        // Apart from FilterType, only the key of the active filter type is written.
        saveData.Set("FilterType", (int)filterType);
        saveData.SetIf("ID", id, filterType == FilterTypes.Specific);
        saveData.SetIf("Category", category.Path, filterType == FilterTypes.Category);
        return base.GetData();
    }
}
