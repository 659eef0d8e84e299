/*
 * Defines a daily challenge objective to donate items to the squirrel NPC, targeting either one
 * specific item ID or any collectable of a given collectable type. IsAvailable requires catching
 * and fishing equipment and the museum's last stage, then picks a filter type at random. The check
 * for that type fills availableItems or availableCategories, which CreateObjective draws its
 * random target from. GetData saves the filter and target, and IsValid and CreateObjective read
 * them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CustomExtensions;

public class DynamicDailyChallengeObjectiveDonate: DynamicDailyChallengeObjective
{
  public enum FilterTypes
  {
    Specific, 

    Category
  }

  protected FilterTypes filterType;

  [UnityEngine.SerializeField]
  protected List<ItemCategoryData> categories = new List<ItemCategoryData>();

  [UnityEngine.HideInInspector]
  [UnityEngine.SerializeField]
  protected int[] categoryAmountRange = new int[2] { 1, 1 };

  [UnityEngine.HideInInspector]
  [UnityEngine.SerializeField]
  protected int categoryRoundFactor = 1;

  protected string id = string.Empty;

  private ItemCollectableData.CollectableTypes collectableType;

  private List<Item> availableItems;

  private List<DynamicQuestCategory> availableCategories;

  /// <summary>
  /// Only items whose data can be donated to the squirrel reach the item and category lookups.
  /// </summary>
  private Predicate<Item> match = (Item i) => { return i.Data.IsDonatable(NPC.NPCType.Squirrel); };
  public override int Amount { get { return filterType == FilterTypes.Specific ? GetAmount(specificAmountRange, specificRoundFactor) : GetAmount(categoryAmountRange, categoryRoundFactor); } }

  /// <summary>
  /// The museum structure is found by its MUSEUM ID, and its LastStage must evaluate as true before
  /// any filter type is tried.
  /// </summary>
  public override bool IsAvailable { get { return IsEquipmentUsable(ItemEquipmentData.Actions.Catching) && IsEquipmentUsable(ItemEquipmentData.Actions.Fishing) && Manager<GameManager>.Instance.StructureSystem.Objects.Find((Structure s) => { return s.ID == "MUSEUM"; }).LastStage && HasAvailableFilterType; } }

  public override bool IsValid(Hashtable saveData)
  {
    FilterTypes _filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
    switch (_filterType)
    {
      case FilterTypes.Specific:
        availableItems = GetAvailableItemIds(match, categories);
        return availableItems.IsFilled() && availableItems.Find((Item i) => { return i.ID == saveData.Get("ID"); }) != null;

      case FilterTypes.Category:
        // This local shadows the field, so validation leaves the objective's collectableType
        // unchanged.
        ItemCollectableData.CollectableTypes collectableType = (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, saveData.Get("Type"));
        availableCategories = GetAvailableItemCategories(match, categories);
        // A saved category is valid when any available category path yields the saved collectable
        // type.
        return availableCategories.IsFilled() && availableCategories.Find((DynamicQuestCategory c) => { return new ItemCategoryData(c.Path).CollectableType == collectableType; }) != null;
    }
    return false;
  }

  /// <summary>
  /// Tries the filter types in random order without repeats and leaves filterType on the first one
  /// whose check finds a non-empty list.
  /// </summary>
  private bool HasAvailableFilterType { get { List<FilterTypes> _list = new List<FilterTypes>(Enum.GetValues(typeof(FilterTypes)) as FilterTypes[]); while (_list.IsFilled()) { filterType = _list.RandomEntry(); if (IsFilterTypeAvailable) { return true; } _list.Remove(filterType); } return false; } }

  private bool IsFilterTypeAvailable { get { switch (filterType) { case FilterTypes.Category: return (availableCategories = GetAvailableItemCategories(match, categories)).IsFilled(); case FilterTypes.Specific: return (availableItems = GetAvailableItemIds(match, categories)).IsFilled(); } return false; } }

  protected override void CreateObjective(Hashtable saveData = null)
  {
    base.CreateObjective();
    if (saveData.IsFilled())
    {
      filterType = (FilterTypes)HandleData.StringToInt(0, saveData.Get("FilterType"));
    }
    switch (filterType)
    {
      case FilterTypes.Specific:
        // Without save data, the target comes from the lists cached by IsFilterTypeAvailable, so
        // IsAvailable must have run first.
        id = saveData.IsFilled() ? saveData.Get("ID") : GetRandomItemId(availableItems);
        break;

      case FilterTypes.Category:
        collectableType = saveData.IsFilled() ? (ItemCollectableData.CollectableTypes)HandleData.StringToInt(0, saveData.Get("Type")) : GetRandomItemCategory(availableCategories, categories).CollectableType;
        break;
    }
  }

  public override bool IsMatch(Entity entity)
  {
    // Entities that carry no item never count toward a donation.
    if (entity.Item == null)
    {
      return false;
    }
    switch (filterType)
    {
      case FilterTypes.Specific:
        return entity.Item.Data.ID == id;

      case FilterTypes.Category:
        // A category match needs the item's current stage to be a collectable of the chosen
        // collectable type.
        return entity.Item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable && entity.Item.CurrentStage.CollectableData.CollectableType == collectableType;

      default:
        return base.IsMatch(entity);
    }
  }

  public override void UpdateBadge(DailyChallengeBadge dailyChallengeBadge)
  {
    switch (filterType)
    {
      case FilterTypes.Specific:
        dailyChallengeBadge.UpdateObject(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component);
        break;

      case FilterTypes.Category:
        // Category badges are keyed by the collectable type's enum name.
        dailyChallengeBadge.UpdateObject(collectableType.ToString());
        break;
    }
  }

  /// <summary>
  /// A specific ID that is no longer among the item resources yields an empty string instead of a
  /// failed lookup.
  /// </summary>
  public override string TargetId { get { switch (filterType) { case FilterTypes.Specific: return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.LocalizedDisplayName : string.Empty; case FilterTypes.Category: return collectableType.ToString().ToLower(); } return base.TargetId; } }

  public override string TargetPlural { get { switch (filterType) { case FilterTypes.Specific: return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(id) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component.LocalizedDisplayNamePlural : string.Empty; case FilterTypes.Category: return collectableType.ToString().ToLower().Pluralize(2); } return base.TargetPlural; } }

  public override bool CanBeViewed { get { return true; } }

  public override void HandleView()
  {
    FocusOnNPC(NPC.NPCType.Squirrel);
  }

  public override Hashtable GetData()
  {
    saveData.Set("FilterType", (int)filterType);
    saveData.SetIf("ID", id, filterType == FilterTypes.Specific);
    // In this objective the Type key holds the collectable type, not an entity type.
    saveData.SetIf("Type", (int)collectableType, filterType == FilterTypes.Category);
    return base.GetData();
  }
}
