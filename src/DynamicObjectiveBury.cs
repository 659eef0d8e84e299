/*
 * Bury objective that targets either one specific item or an item category, drawn from items that
 * are purchasable, buriable and not farmable. FilterTypeHandled fills availableItems or
 * availableCategories while the base class picks a filter, and CreateObjective without data draws
 * the item or category and the amount from those cached lists, so an availability check has to
 * come first. With save data, every value comes from the hashtable instead, and GetData writes
 * them back under the same keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicObjectiveBury : DynamicObjective {
    #region Inspector
    //Category
    [SerializeField] List<ItemCategoryData> categories = new List<ItemCategoryData>();

    //Amount
    [SerializeField] int[] specificAmountRange = new int[2] { 1, 2 };
    [SerializeField] int[] categoryAmountRange = new int[2] { 1, 5 };
    #endregion

    List<Item> availableItems;
    List<DynamicQuestCategory> availableCategories;

    Predicate<Item> match = i => i.Data.IsPurchasable(false) && i.CurrentStage.IsBuriable && !i.CurrentStage.IsFarmable;

    public List<ItemCategoryData> Categories {
        get {
            return categories;
        }
    }

    public int CategoryCount {
        get {
            return categories.Count;
        }

        set {
            categories.Update(value);
        }
    }

    public int[] SpecificAmountRange {
        get { return specificAmountRange; }

        set { specificAmountRange = value; }
    }

    public int[] CategoryAmountRange {
        get { return categoryAmountRange; }

        set { categoryAmountRange = value; }
    }

    public int Amount {
        // Re-rolled on every read; the int overload of Random.Range excludes the maximum, so the
        // default {1, 5} gives 1 to 4 and {1, 2} gives 1.
        get { return filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(categoryAmountRange[0], categoryAmountRange[1]) : UnityEngine.Random.Range(specificAmountRange[0], specificAmountRange[1]); }
    }

    protected override bool IsSpecificAvailable(Hashtable data) {
        availableItems = GetAvailableItemIDs(match, categories);
        // Checks that the saved item is still among the eligible items.
        return availableItems.IsFilled() && availableItems.Find(i => i.ID == data.Get("ItemID")) != null;
    }

    protected override bool IsCategoryAvailable(Hashtable data) {
        ItemCategoryData category = new ItemCategoryData(data.Get("Category"));
        availableCategories = GetAvailableCategories(match, categories);
        // Compares paths, so a saved category counts only if its path is still offered.
        return availableCategories.IsFilled() && availableCategories.Find(c => c.Path == category.Path) != null;
    }

    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType) {
        // Switches on the field, which IsAvailable sets to the same value just before calling;
        // each assignment caches the list that CreateObjective later draws from.
        switch (filterType) {
            case Objective.FilterTypes.Category:
                return (availableCategories = GetAvailableCategories(match, categories)).IsFilled();
            case Objective.FilterTypes.Specific:
                return (availableItems = GetAvailableItemIDs(match, categories)).IsFilled();
            default:
                return false;
        }
    }

    public override Objective CreateObjective(Hashtable data = null) {
        objective = base.CreateObjective(data);

        // Saved data supplies the filter and amount; otherwise the filter from the last
        // availability check is used and a fresh amount is drawn.
        objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)filterType);
        objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : Amount;

        switch (objective.FilterType) {
            case Objective.FilterTypes.Specific:
                objective.ID = data != null ? data.Get("ItemID") : GetRandomItemID(availableItems);
                break;
            // Without data, the category comes from the cached list and, if categories are
            // configured, is one of those configured instances.
            case Objective.FilterTypes.Category:
                (objective as ObjectiveBury).Category = data != null ? new ItemCategoryData(data.Get("Category")) : GetRandomCategory(availableCategories, categories);
                break;
        }

        return objective;
    }

    public override string TargetID() {
        switch (objective.FilterType) {
            case Objective.FilterTypes.Specific:
                // Display name of the item, looked up in the resources table by its ID.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
            case Objective.FilterTypes.Category:
                // Last entry returned by GetCategories, lowercased.
                return (objective as ObjectiveBury).Category.GetCategories().Last().ToLower();
            default:
                return string.Empty;
        }
    }

    public override string TargetPlural() {
        switch (objective.FilterType) {
            case Objective.FilterTypes.Specific:
                // An ID missing from the resources table gives an empty string.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(objective.ID) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayNamePlural : string.Empty;
            case Objective.FilterTypes.Category:
                return (objective as ObjectiveBury).Category.GetCategories().Last().ToLower().Pluralize();
            default:
                return string.Empty;
        }
    }

    #region Handle Save Data
    public override Hashtable GetData() {
        saveData.Set("Amount", objective.Amount);
        saveData.Set("FilterType", (int)objective.FilterType);
        // Only the key for the active filter is written, matching what CreateObjective reads back.
        saveData.SetIf("ItemID", objective.ID, objective.FilterType == Objective.FilterTypes.Specific);
        saveData.SetIf("Category", (objective as ObjectiveBury).Category.Path, objective.FilterType == Objective.FilterTypes.Category);

        return base.GetData();
    }
    #endregion
}
