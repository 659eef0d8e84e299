/*
 * Describes one configurable quest objective and turns it into a runtime Objective. Availability
 * is checked first: IsAvailable tries filter types in random order, leaves the chosen one in
 * filterType, and subclasses rely on it and on the item or category lists they cached while
 * checking. CreateObjective then builds the matching Objective class by name, copies the
 * configured fields and keeps the result in objective, which the Target methods and save code
 * read. On load, SetData rebuilds the objective from saveData, and GetData stores objectiveID
 * under "ID" so a quest can route saved data back to this objective.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DynamicObjective : SavableScriptableObject {
    #region Inspector
    [SerializeField] protected ObjectiveTypes objectiveType;

    [SerializeField] string objectiveID = string.Empty;

    [SerializeField] int progress;

    [SerializeField] bool overrideDescription;
    [SerializeField] string description = string.Empty;
    #endregion

    public enum ObjectiveTypes {
        Collect, Deliver, Destroy, Decorate, Evolve, Farm, Bury,
        Upgrade, Unlock, Plough, Harvest, Cut, Donate, Catch
    }

    protected Objective objective;
    /// <summary>
    /// Filter picked by the last availability check; it starts as Category and each
    /// IsAvailable(params) pass overwrites it, even a pass that finds nothing.
    /// </summary>
    protected Objective.FilterTypes filterType = Objective.FilterTypes.Category;

    public string ObjectiveID {
        get { return objectiveID; }

        set { objectiveID = value; }
    }

    public ObjectiveTypes ObjectiveType {
        get { return objectiveType; }

        set { objectiveType = value; }
    }

    public int Progress {
        get { return progress; }

        set { progress = value; }
    }

    public bool OverrideDescription {
        get { return overrideDescription; }

        set { overrideDescription = value; }
    }

    public string Description {
        get { return description; }

        set { description = value; }
    }

    public string DisplayName {
        // Editor label, e.g. Bury with progress 2 gives "[Bury] - Progress 2".
        get { return string.Format("[{0}] - Progress {1}", objectiveType, progress); }
    }

    #region Availability
    public virtual bool IsAvailable(NPC.NPCType npcType) {
        return IsAvailable(Objective.FilterTypes.Category, Objective.FilterTypes.Specific);
    }

    /// <summary>
    /// Draws types at random without repeats until a subclass handles one; e.g. with Category and
    /// Specific, if Specific is drawn and not handled it is removed and Category is tried next. An
    /// empty list returns false.
    /// </summary>
    protected bool IsAvailable(params Objective.FilterTypes[] _filterTypes) {
        List<Objective.FilterTypes> filterList = new List<Objective.FilterTypes>(_filterTypes);

        while (filterList.IsFilled()) {
            filterType = filterList.RandomEntry();

            if (FilterTypeHandled(filterType)) {
                return true;
            }

            filterList.Remove(filterType);
        }

        return false;
    }

    public virtual bool IsAvailable(Hashtable data) {
        // A completed objective stays available whatever the data holds.
        if(objective != null && objective.Complete) {
            return true;
        }

        // This local shadows the field, so checking saved data does not change the filter used for
        // new objectives; a missing FilterType reads as 0.
        var filterType = (Objective.FilterTypes)HandleData.StringToInt(0, data.Get("FilterType"));
        return filterType == Objective.FilterTypes.Specific ? IsSpecificAvailable(data) : IsCategoryAvailable(data);
    }

    protected virtual bool IsSpecificAvailable(Hashtable data) {
        return true;
    }

    protected virtual bool IsCategoryAvailable(Hashtable data) {
        return true;
    }

    protected bool IsEquipmentUsable(ItemEquipmentData.Actions action) {
        // True if an owned equipment object has this action on its current stage, or the catalogue
        // tab can sell equipment with it.
        return Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(i => i.CurrentStage.EquipmentData.Action == action) ||
                (Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab] as CatalogueTab).IsEquipmentPurchasable(action);
    }

    protected virtual bool FilterTypeHandled(Objective.FilterTypes _filterType) {
        return false;
    }
    #endregion

    #region Items
    protected List<Item> GetAvailableItemIDs(Predicate<Item> match, List<ItemCategoryData> categories = null) {
        // Returns Item objects, not IDs; a filled category list limits the search to those
        // categories.
        return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificItems(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetItems(match);
    }

    protected string GetRandomItemID(List<Item> items) {
        return items.RandomEntry().ID;
    }
    #endregion

    #region Categories
    protected List<DynamicQuestCategory> GetAvailableCategories(Predicate<Item> match, List<ItemCategoryData> categories = null) {
        return categories.IsFilled() ? Manager<QuestManager>.Instance.GetSpecificCategories(match, categories.ToArray()) : Manager<QuestManager>.Instance.GetCategories(match);
    }

    protected ItemCategoryData GetRandomCategory(List<DynamicQuestCategory> dynamicQuestCategories, List<ItemCategoryData> categories = null) {
        string pickedPath = dynamicQuestCategories.RandomEntry().Path;
        // With configured categories the matching configured instance is returned, which is null
        // if none shares the picked path; otherwise a new one is built from the path.
        return categories.IsFilled() ? categories.Find(c => c.Path == pickedPath) : new ItemCategoryData(pickedPath);
    }
    #endregion

    public virtual Objective CreateObjective(Hashtable data = null) {
        // The class name is "Objective" plus the enum name, so Bury creates ObjectiveBury; each
        // ObjectiveTypes member needs such a class.
        objective = ScriptableObject.CreateInstance(Type.GetType("Objective" + objectiveType)) as Objective;
        // Falls back to Bury when the name does not parse as an Objective.ObjectiveTypes value.
        objective.ObjectiveType = HandleData.StringToEnum(Objective.ObjectiveTypes.Bury, objectiveType.ToString());

        objective.ObjectiveID = objectiveID;
        objective.Progress = progress;
        objective.OverrideDescription = overrideDescription;
        objective.Description = description;

        return objective;
    }

    #region Target

    #region Return Target ID
    public virtual string TargetID() {
        return string.Empty;
    }

    public virtual string TargetPlural() {
        return string.Empty;
    }

    public virtual string TargetNPC() {
        return string.Empty;
    }
    #endregion

    #endregion

    #region Handle Save Data
    protected override void SetData() {
        CreateObjective(saveData);
    }

    public override Hashtable GetData() {
        saveData.Set("ID", objectiveID);
        return base.GetData();
    }
    #endregion
}
