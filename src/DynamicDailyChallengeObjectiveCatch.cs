/*
 * Objective to catch either one specific catchable item or any collectable of one collectable
 * type. Reading IsAvailable requires equipment for both catching and fishing, then picks the
 * filter type at random. It also caches the item or category list that a fresh CreateObjective
 * draws from. The category choice is kept as a collectable type and saved as an int under "Type",
 * and IsValid rechecks a saved choice against the current categories. The base CanBeViewed of
 * false is kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjectiveCatch : DynamicDailyChallengeObjective {
    public enum FilterTypes {Specific, Category}

    [SerializeField] protected List<ItemCategoryData> categories = new List<ItemCategoryData>();
    [SerializeField, HideInInspector] protected int[] categoryAmountRange = new int[] { 1, 1 };
    [HideInInspector, SerializeField] protected int categoryRoundFactor = 1;
    protected FilterTypes filterType;
    protected string id = string.Empty;

    private ItemCollectableData.CollectableTypes collectableType;
    private List<Item> availableItems;
    private List<DynamicQuestCategory> availableCategories;

    /// <summary>
    /// Any item whose current stage is catchable qualifies.
    /// </summary>
    private System.Predicate<Item> match = new System.Predicate<Item>(delegate(Item i) { return i.CurrentStage.IsCatchable; });

    public override int Amount { get { return filterType == FilterTypes.Specific ? GetAmount(specificAmountRange, specificRoundFactor) : GetAmount(categoryAmountRange, categoryRoundFactor); } }
    /// <summary>
    /// Because of the &amp;&amp; order, the filter type is drawn and the lists are cached only when
    /// both equipment checks pass.
    /// </summary>
    public override bool IsAvailable { get { return IsEquipmentUsable(ItemEquipmentData.Actions.Catching) && IsEquipmentUsable(ItemEquipmentData.Actions.Fishing) && HasAvailableFilterType; } }

    public override bool IsValid(Hashtable saveData) {
        // Reads the filter type from the given table, not from the field.
        FilterTypes filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch(filterType) {
            case (FilterTypes.Specific):
                availableItems = GetAvailableItemIds(match, categories);
                return availableItems.IsFilled() && availableItems.Find(delegate(Item i) { return i.ID == saveData.Get("ID"); }) != null;
            case (FilterTypes.Category):
                ItemCollectableData.CollectableTypes collectableType = (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, saveData.Get("Type"));
                availableCategories = GetAvailableItemCategories(match, categories);
                // Valid when any available category resolves to the saved collectable type.
                return availableCategories.IsFilled() && availableCategories.Find(delegate(DynamicQuestCategory c) { return (new ItemCategoryData(c.Path)).CollectableType == collectableType; }) != null;
        }

        return false;
    }
    private bool HasAvailableFilterType {
        get {
            // Tries filter types in random order and leaves the field on the first that has items
            // or categories.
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
                    return (availableCategories = GetAvailableItemCategories(match, categories)).IsFilled();
                case (FilterTypes.Specific):
                    return (availableItems = GetAvailableItemIds(match, categories)).IsFilled();
                default:
                    return false;
            }
        }
    }

    protected override void CreateObjective(Hashtable saveData = null) {
        // The amount roll depends on filterType, which IsAvailable has already set for a fresh
        // objective.
        base.CreateObjective();
        if(saveData.IsFilled()) filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));

        switch(filterType) {
            case (FilterTypes.Specific):
                id = saveData.IsFilled() ? saveData.Get("ID") : GetRandomItemId(availableItems);
                break;
            case (FilterTypes.Category):
                // Only the drawn category's collectable type is kept, so any collectable of that
                // type matches later.
                collectableType = saveData.IsFilled() ? (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, saveData.Get("Type")) : GetRandomItemCategory(availableCategories, categories).CollectableType;
                break;
        }

    }

    public override bool IsMatch(Entity entity) {
        // Entities without an item never count.
        if(entity.Item == null)
            return false;

        switch(filterType) {
            case (FilterTypes.Specific):
                return entity.Item.Data.ID == id;
            case (FilterTypes.Category):
                // A category match needs an item whose current stage is a collectable of the
                // chosen collectable type.
                return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && entity.Item.CurrentStage.CollectableData.CollectableType == collectableType;
        }

        return base.IsMatch(entity);
    }

    public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge) {
        switch(filterType) {
            case (FilterTypes.Specific):
                dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
                break;
            case (FilterTypes.Category):
                // The badge shows the collectable type's name.
                dailyChallengeBadge.UpdateObject(collectableType.ToString());
                break;
        }
    }

    public override string TargetId {
        get {
            switch(filterType) {
                case (FilterTypes.Specific):
                    return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.LocalizedDisplayName : string.Empty;
                case (FilterTypes.Category):
                    return collectableType.ToString().ToLower();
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
                    // The type name is lowercased and pluralized for display text.
                    return collectableType.ToString().ToLower().Pluralize(2);
            }

            return base.TargetPlural;
        }
    }

    public override Hashtable GetData() {
        saveData.Set("FilterType", (int)filterType);
        saveData.SetIf("ID", id, filterType == FilterTypes.Specific);
        // The type is stored as its int value, the same form that IsValid and CreateObjective read
        // back.
        saveData.SetIf("Type", (int)collectableType, filterType == FilterTypes.Category);
        return base.GetData();
    }
}
