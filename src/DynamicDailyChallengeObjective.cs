/*
 * Base for objectives whose required amount is drawn at random and saved with the progress. A
 * fresh Activate calls CreateObjective to roll the amount. Loading goes through SetData, which
 * restores amount from the "Amount" key before the base loader reads it, and Activate(true) then
 * skips the roll. Helpers pick items or categories through QuestManager for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DynamicDailyChallengeObjective : DailyChallengeObjective {
    /// <summary>
    /// Shared names keep the numbers they have in ObjectiveTypes, such as Quests 5 and Unlock 21.
    /// Invite, LevelUp, Share and Purchase are left out.
    /// </summary>
    public enum DynamicObjectiveTypes {BankingProfit, ChitChat, Introduce, Quests = 5, StockMarketProfit = 7, XP, Bury, Catch, Collect, Cut, Decorate, Destroy, Donate, Evolve, Farm, Harvest, Plough, Unlock = 21, Upgrade}

    [HideInInspector, SerializeField] protected int[] specificAmountRange = new int[] { 1, 1 };
    [HideInInspector, SerializeField] protected int specificRoundFactor = 1;

    public virtual int Amount { get { return GetAmount(specificAmountRange, specificRoundFactor); } }
    /// <summary>
    /// Dynamic objectives are unavailable unless a subclass overrides this.
    /// </summary>
    public override bool IsAvailable { get { return false; } }

    public override void Activate(bool fromData) {
        if(!fromData) CreateObjective();
        base.Activate(fromData);
    }
    /// <summary>
    /// Without save data a new amount is rolled, and a saved table lacking "Amount" gives 1.
    /// </summary>
    protected virtual void CreateObjective(Hashtable saveData = null) { amount = saveData.IsFilled() ? HandleData.StringToInt(1, saveData.Get("Amount")) : Amount; }

    protected List<Item> GetAvailableItemIds(System.Predicate<Item> match, List<ItemCategoryData> categories = null) { return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificItems(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetItems(match); }
    protected string GetRandomItemId(List<Item> items) { return items.RandomEntry().ID; }

    protected List<DynamicQuestCategory> GetAvailableItemCategories(System.Predicate<Item> match, List<ItemCategoryData> categories) { return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificCategories(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetCategories(match); }
    /// <summary>
    /// With configured categories, the configured entry for the drawn path is returned; otherwise a
    /// new one is built from the path.
    /// </summary>
    protected ItemCategoryData GetRandomItemCategory(List<DynamicQuestCategory> dynamicQuestCategories, List<ItemCategoryData> categories) { var path = dynamicQuestCategories.RandomEntry().Path; return categories.IsFilled() ? categories.Find(delegate(ItemCategoryData c) { return c.Path == path; }) : new ItemCategoryData(path); }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so {1, 1} yields 1. With range {10, 50} and
    /// factor 5, a draw of 23 becomes 23 / 5 = 4.6, which rounds to 5 and times 5 gives 25.
    /// </summary>
    protected virtual int GetAmount(int[] array, int roundFactor = 1) { return (Mathf.RoundToInt((float)Random.Range(array[0], array[1]) / roundFactor) * roundFactor).Min(roundFactor); }

    protected override void SetData() {
        CreateObjective(saveData);
        base.SetData();
    }
    public override Hashtable GetData() {
        saveData.Set("Amount", amount);
        return base.GetData();
    }
}
