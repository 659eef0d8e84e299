using System;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------------------------------

/// <summary>
/// What an item is: its category and the data of that category, its theme (pack), names and the
/// level and subscription it needs.
/// </summary>
[Serializable]
public class ItemInformationData : ItemBaseData
{
  /* ENUMERATORS */
  //----------------------------------------------------------------------------
  public enum Categories
  {
    Miscellaneous,
    Equipment,
    Consumption,
    Decoration,
    Outfit,
    Collectable,
    Flora,
    Garbage
  }

  /// <summary>
  /// Item packs; Default and Basic are always available.
  /// </summary>
  public enum Themes
  {
    Default,
    Basic
  }

  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private Categories category;

  [SerializeField]
  private Themes theme;

  [SerializeField]
  private string displayName = string.Empty;

  [SerializeField]
  private string displayNamePlural = string.Empty;

  [SerializeField]
  private string description = string.Empty;

  [SerializeField]
  private int levelRequired;

  [SerializeField]
  private bool vipRequired;

  [SerializeField]
  private ItemEquipmentData equipmentData = new ItemEquipmentData();

  [SerializeField]
  private ItemConsumptionData consumptionData = new ItemConsumptionData();

  [SerializeField]
  private ItemDecorationData decorationData = new ItemDecorationData();

  [SerializeField]
  private ItemOutfitData outfitData = new ItemOutfitData();

  [SerializeField]
  private ItemCollectableData collectableData = new ItemCollectableData();

  [SerializeField]
  private ItemFloraData floraData = new ItemFloraData();

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public Categories Category
  {
    get { return category; }
    set { category = value; }
  }
  public Themes Theme
  {
    get { return theme; }
    set { theme = value; }
  }
  public string DisplayName
  {
    get { return displayName; }
    set { displayName = value; }
  }
  public string DisplayNamePlural
  {
    get { return displayNamePlural; }
    set { displayNamePlural = value; }
  }
  public string Description
  {
    get { return description; }
    set { description = value; }
  }
  public int LevelRequired
  {
    get { return levelRequired; }
    set { levelRequired = value; }
  }
  public bool VIPRequired
  {
    get { return vipRequired; }
    set { vipRequired = value; }
  }
  public ItemEquipmentData EquipmentData
  {
    get { return equipmentData; }
  }
  public ItemConsumptionData ConsumptionData
  {
    get { return consumptionData; }
  }
  public ItemDecorationData DecorationData
  {
    get { return decorationData; }
  }
  public ItemOutfitData OutfitData
  {
    get { return outfitData; }
  }
  public ItemCollectableData CollectableData
  {
    get { return collectableData; }
  }
  public ItemFloraData FloraData
  {
    get { return floraData; }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  /// <summary>
  /// The level as the player sees it: level 0 and 1 are both the first level.
  /// </summary>
  public int LevelRequiredFormatted
  {
    get { return levelRequired.Min(1); }
  }
  public bool IsRequiredLevel
  {
    get { return Manager<LevelManager>.Instance.Level >= LevelRequiredFormatted; }
  }
  /// <summary>
  /// Items of the base packs are always unlocked; other packs when every pack is unlocked for this
  /// build or when the pack's theme event has been unlocked.
  /// </summary>
  public bool IsUnlocked
  {
    get
    {
      if(theme == Themes.Default || theme == Themes.Basic || BuildProfile.Instance.AllPacksUnlocked)
        return true;

      ThemeEvent themeEvent = Manager<ThemeEventManager>.Instance.GetEvent(theme);
      return themeEvent != null && themeEvent.IsUnlocked;
    }
  }
  public bool Equipable
  {
    get { return category == Categories.Equipment; }
  }
  public bool Consumable
  {
    get { return category == Categories.Consumption; }
  }
  public bool Plantable
  {
    get { return category == Categories.Flora; }
  }
  public bool Deployable
  {
    get { return category == Categories.Decoration && decorationData.Deployable; }
  }
  /// <summary>
  /// Placeholder item of the same kind, shown while this one is locked; null for categories
  /// without one.
  /// </summary>
  public Item GetInactiveItem
  {
    get
    {
      switch(category)
      {
        case Categories.Consumption:
          return consumptionData.GetInactiveItem;
        case Categories.Decoration:
          return decorationData.GetInactiveItem;
        case Categories.Outfit:
          return outfitData.GetInactiveItem;
        default:
          return null;
      }
    }
  }

  //============================================================================
  /* PUBLIC METHODS */
  /// <summary>
  /// Adds the category path, e.g. "Decoration", "Furniture", "Miscellaneous", the same form
  /// ItemCategoryData builds.
  /// </summary>
  public void AddCategory(List<string> list)
  {
    list.Add(category.ToString());

    switch(category)
    {
      case Categories.Decoration:
        decorationData.AddCategory(list);
        break;
      case Categories.Outfit:
        outfitData.AddCategory(list);
        break;
      case Categories.Collectable:
        list.Add(collectableData.CollectableType.ToString());
        break;
      case Categories.Consumption:
        list.Add(consumptionData.ConsumptionType.ToString());
        break;
      case Categories.Flora:
        list.Add(floraData.FloraType.ToString());
        break;
    }
  }

  //----------------------------------------------------------------------------
  /* NUTS & BOLTS */
  /// <summary>
  /// Keeps only the data of the item's own category. The outfit data is not optimized further,
  /// as wearing clothing reads its clothing data.
  /// </summary>
  public override void Optimize()
  {
    if(category != Categories.Equipment)
      Optimize<ItemEquipmentData>(ref equipmentData);
    else if(equipmentData != null)
      equipmentData.Optimize();

    if(category != Categories.Consumption)
      Optimize<ItemConsumptionData>(ref consumptionData);
    else if(consumptionData != null)
      consumptionData.Optimize();

    if(category != Categories.Decoration)
      Optimize<ItemDecorationData>(ref decorationData);
    else if(decorationData != null)
      decorationData.Optimize();

    if(category != Categories.Outfit)
      Optimize<ItemOutfitData>(ref outfitData);

    if(category != Categories.Collectable)
      Optimize<ItemCollectableData>(ref collectableData);

    if(category != Categories.Flora)
      Optimize<ItemFloraData>(ref floraData);

    base.Optimize();
  }
  //============================================================================

  /* PRE-DEFINED */
  /// <summary>
  /// Copies the information and deep-copies the data of the item's own category only.
  /// </summary>
  public void CopyData(ItemInformationData originalData)
  {
    category = originalData.Category;
    theme = originalData.Theme;
    displayName = originalData.DisplayName;
    displayNamePlural = originalData.DisplayNamePlural;
    description = originalData.Description;
    levelRequired = originalData.LevelRequired;
    vipRequired = originalData.VIPRequired;

    switch(category)
    {
      case Categories.Equipment:
        equipmentData = new ItemEquipmentData(originalData.EquipmentData);
        break;
      case Categories.Consumption:
        consumptionData = new ItemConsumptionData(originalData.ConsumptionData);
        break;
      case Categories.Decoration:
        decorationData = new ItemDecorationData(originalData.DecorationData);
        break;
      case Categories.Outfit:
        outfitData = new ItemOutfitData(originalData.OutfitData);
        break;
      case Categories.Collectable:
        collectableData = new ItemCollectableData(originalData.CollectableData);
        break;
      case Categories.Flora:
        floraData = new ItemFloraData(originalData.FloraData);
        break;
    }
  }
}
//-------------------------------------------------------------------------------------------------
