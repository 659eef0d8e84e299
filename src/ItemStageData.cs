/*
 * Describes one stage of an item: its buy and sell flags, a runtime purchased flag, and its
 * information, store, inventory and world sub-records. Most members are predicates. They combine
 * those sub-records with global state from the GameManager (player location, held equipment, item
 * resources) and from the SubscriptionManager. From that they decide whether the stage can be
 * used, dropped, sold, bought, offered as a reward or upgraded. The equipment rules walk chains of
 * item IDs: RequiredEquipmentID leads down to prerequisites, and UpgradeID leads up to later
 * items. Initialize initializes each sub-record and then calls Optimize, which prunes data the
 * stage's settings leave unused.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//-------------------------------------------------------------------------------------------------

[System.Serializable]
public class ItemStageData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private bool purchasable;

  [SerializeField]
  private bool salable;

  /// <summary>
  /// Has no SerializeField, so purchase state is kept only at runtime.
  /// </summary>
  private bool purchased = false;

  [SerializeField]
  private ItemInformationData informationData = new ItemInformationData();

  [SerializeField]
  private ItemStoreData storeData = new ItemStoreData();

  [SerializeField]
  private ItemInventoryData inventoryData = new ItemInventoryData();

  [SerializeField]
  private ItemWorldData worldData = new ItemWorldData();

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public bool Purchasable
  {
    get { return purchasable; }
    set { purchasable = value; }
  }
  public bool Salable
  {
    get { return salable; }
    set { salable = value; }
  }
  public ItemInformationData InformationData
  {
    get { return informationData; }
  }
  public ItemStoreData StoreData
  {
    get { return storeData; }
    set { storeData = value; }
  }
  public ItemInventoryData InventoryData
  {
    get { return inventoryData; }
  }
  public ItemWorldData WorldData
  {
    get { return worldData; }
  }
  public bool Purchased
  {
    get { return purchased; }
    set { purchased = value; }
  } 
  public int SellPrice
  {
    get
    {
      // A stage that isn't marked salable but is purchasable and has a positive processed sale
      // price sells for half that price, rounded. For example, a processed price of 15 gives 8.
      // Any other stage returns the raw StoreSalePrice.
      if(!Salable && purchasable && storeData.ProcessedSalePrice.IsPositive())
        return Mathf.RoundToInt(storeData.ProcessedSalePrice * 0.5f);

      return storeData.StoreSalePrice;
    }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  public ItemEquipmentData EquipmentData
  {
    get { return informationData.EquipmentData; }
  }
  public ItemConsumptionData ConsumptionData
  {
    get { return informationData.ConsumptionData; }
  }
  public ItemDecorationData DecorationData
  {
    get { return informationData.DecorationData; }
  }
  public ItemOutfitData OutfitData
  {
    get { return informationData.OutfitData; }
  }
  public ItemCollectableData CollectableData
  {
    get { return informationData.CollectableData; }
  }
  public ItemFloraData FloraData
  {
    get { return informationData.FloraData; }
  }

  //----------------------------------------------------------------------------
  
  public ItemEquipmentAnimationData EquipmentAnimationData
  {
    // These three getters chain: each returns null when the record above it is missing, so callers
    // only need to null-check the result.
    get { return EquipmentData != null ? EquipmentData.AnimationData : null; }
  }
  public ItemStaminaData StaminaData
  {
    get { return EquipmentData != null ? EquipmentData.StaminaData : null; }
  }
  public ItemStaminaRegenerationData RegenerationData
  {
    get { return StaminaData != null ? StaminaData.RegenerationData : null; }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */

  public bool IsOwned
  {
    // Only outfit stages can report owned. Every other category gives false here, before
    // OutfitData is read.
    get { return informationData.Category == ItemInformationData.Categories.Outfit && OutfitData.Owned; }
  }
  public bool IsSelectable
  {
    // && binds tighter than ||. An owned outfit is therefore selectable even when locked or above
    // the player's level, while anything else needs both the level requirement and the unlock.
    get { return IsOwned || informationData.IsRequiredLevel && informationData.IsUnlocked; }
  }
  
  /* PLAYER3D -------------------------------------------------------------- */
  public bool IsFishingFood
  {
    // The action check requires positive effective stacks for Dropping, so a fish food item with
    // none left for that action is not offered.
    get { return informationData.Consumable && ConsumptionData.ConsumptionType == ItemConsumptionData.ConsumptionTypes.FishFood && !IsLockedAction(Character.Actions.Dropping); }
  }
  public bool IsFarmable
  {
    get { return informationData.Plantable && FloraData.FloraType == ItemFloraData.FloraTypes.Seedbox && !IsLockedAction(Character.Actions.Farming); }
  }
  public bool IsBuriable
  {
    get { return WorldData.Buriable && !IsLockedAction(Character.Actions.Burying); }
  }
  public bool IsSpawnedShell
  {
    get { return informationData.Category == ItemInformationData.Categories.Collectable && CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell && CollectableData.IsSpawned; }
  }
  public bool IsEquipable
  {
    // Outdoors any equipable stage qualifies. Indoors it qualifies only in the Playerhouse world,
    // and only when the equipment is marked usable indoors.
    get { return informationData.Equipable && (Manager<GameManager>.Instance.Player.Outside || (Manager<GameManager>.Instance.Player.World3D.World == World3D.Worlds.Playerhouse && EquipmentData.UsableIndoors)); }
  }
  public bool IsCatchable
  {
    get { return informationData.Category == ItemInformationData.Categories.Collectable && CollectableData.CollectableType != ItemCollectableData.CollectableTypes.Shell; }
  }

  public bool IsDecoratable
  {
    get { return IsDecoration; }
  }
  public bool IsDeployable
  {
    get { return Manager<GameManager>.Instance.Player.WorldLayer == 1 && informationData.Deployable; }
  }

  public bool IsDecoration
  {
    get { return informationData.Category == ItemInformationData.Categories.Decoration; }
  }
  public bool IsFurniture
  {
    get { return IsDecoration && informationData.DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture; }
  }
  public bool IsStorage
  {
    get { return informationData.Category == ItemInformationData.Categories.Decoration && DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture && DecorationData.FurnitureData.IsStorage; }
  }


  /* EQUIPMENT */
  public bool OwnsRequiredEquipment
  {
    // Stages outside Equipment, and equipment that isn't an upgrade, pass at once. Upgrades also
    // need their prerequisite chain to resolve to an item.
    get { return informationData.Category != ItemInformationData.Categories.Equipment || !EquipmentData.IsUpgrade || HasRequiredEquipment; }
  }
  public bool HasRequiredEquipment
  {
    get
    {
      // A stamina-only upgrade on equipment without stamina fails before the chain is walked.
      if(EquipmentData.StaminaOnlyUpgrade && !EquipmentData.HasStamina)
        return false;

      return GetRequiredEquipment().Exists();
    }
  }
  /// <summary>
  /// Walks down the prerequisite chain from this stage's RequiredEquipmentID and stops at the first
  /// link IsAvailableEquipment accepts. With feedbackOnly it returns that resource item; otherwise
  /// it returns the matching entry in the player's equipment list, which is null when the player
  /// doesn't hold it. The result is null when the chain runs out first. For example, with a chain B
  /// then A, if B is rejected the walk moves on to A.
  /// </summary>
  public Item GetRequiredEquipment(bool feedbackOnly = false)
  {
    string id = EquipmentData.RequiredEquipmentID;

    Item cache = null;

    while(!string.IsNullOrEmpty(id))
    {
      cache = Manager<GameManager>.Instance.ItemSystem.Resources.Objects[id].Component;

      if(IsAvailableEquipment(cache))
      {
        return feedbackOnly
          ? cache
          : Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find((Item o) => { return o.ID == id; });
      }

      // An item lookup that gives nothing ends the loop through the empty ID. Otherwise the walk
      // continues with that item's own prerequisite.
      id = cache.Exists() ? cache.CurrentStage.EquipmentData.RequiredEquipmentID : string.Empty;
    }

    return null;
  }
  public bool IsAvailable(Item component)
  {
    // Non-equipment items always count as available; only equipment goes through the upgrade and
    // stamina checks.
    return component.CurrentStage.InformationData.Category != ItemInformationData.Categories.Equipment || IsAvailableEquipment(component);
  }
  public bool IsAvailableEquipment(Item component)
  {
    // The item must exist, and the player must not already hold one of its upgrades. Beyond that
    // it must be one of three things: not a stamina-only upgrade, equipment that has stamina, or
    // equipment already in the player's equipment list.
    return component.Exists()
      && !OwnsItemUpgrade(component.CurrentStage)
      && (!component.CurrentStage.EquipmentData.StaminaOnlyUpgrade || component.CurrentStage.EquipmentData.HasStamina || Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find((Item o) => { return o.ID == component.ID; }) != null);
  }
  public bool DoesNotOwnRequiredEquipment
  {
    get { return !OwnsRequiredEquipment; }
  }

  /* OUTFITS */
  public bool IsMaleHeadgear
  {
    get { return informationData.Category == ItemInformationData.Categories.Outfit && OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && OutfitData.Gender != PlayerData.Genders.Female; }
  }
  public bool IsFemaleHeadgear
  {
    get { return informationData.Category == ItemInformationData.Categories.Outfit && OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && OutfitData.Gender == PlayerData.Genders.Female; }
  }

  /* COMPONENT */
  public bool OwnsUpgrade
  {
    get { return OwnsItemUpgrade(this); }
  }
  public bool OwnsItemUpgrade(ItemStageData stageData)
  {
    // Stages outside Equipment, and equipment that is neither upgradable nor an upgrade, return
    // false without scanning the player's equipment.
    if(stageData.InformationData.Category != ItemInformationData.Categories.Equipment || (!stageData.EquipmentData.Upgradable && !stageData.EquipmentData.IsUpgrade))
      return false;

    // For each held item the upgrade chain is walked again from stageData's first UpgradeID, so
    // the cost grows with held items times chain length. For example, with A upgrading to B and B
    // to C, a player holding C gets true when checking A, after visiting B then C.
    foreach(Item item in Manager<GameManager>.Instance.ItemSystem.Equipment.Objects)
    {
      ObjectResourceData<Item> cache = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(stageData.EquipmentData.UpgradeID);
      Item upgrade = cache != null ? cache.Component : null;

      while(upgrade != null)
      {
        if(upgrade.ID == item.ID)
          return true;

        // A null lookup ends the walk for this held item, and the outer loop moves on to the next
        // one.
        cache = Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Get(upgrade.CurrentStage.EquipmentData.UpgradeID);
        upgrade = cache != null ? cache.Component : null;
      }
    }

    return false;
  }

  public bool CanUpgrade
  {
    // Upgrading is blocked only when all three hold: the stage is equipable, the player's equipped
    // item has the same action, and the player is inactive.
    get { return !IsEquipable || Manager<GameManager>.Instance.Player.EquipedItem == null || EquipmentData.Action != Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.Action || !Manager<GameManager>.Instance.Player.IsInactive; }
  }


  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  public bool IsValidDynamicReward(string id, int maxPearlPrice = 0, int maxGemPrice = 0)
  {
    // Needs the unlock and the level. An outfit must not already be in the player's outfit list.
    // At least one currency needs a positive catalogue price within its cap, and a cap for which
    // IsNeutral holds places no limit. For example, a gem price of 40 with maxGemPrice 50 passes
    // even if the pearl price is 0.
    return informationData.IsUnlocked && informationData.IsRequiredLevel
      && (informationData.Category != ItemInformationData.Categories.Outfit || Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find((Item o) => { return o.ID == id; }) == null)
      && ((StoreData.ProcessedCataloguePearlPrice.IsPositive() && (maxPearlPrice.IsNeutral() || StoreData.ProcessedCataloguePearlPrice <= maxPearlPrice)) || (StoreData.ProcessedCatalogueGemPrice.IsPositive() && (maxGemPrice.IsNeutral() || StoreData.ProcessedCatalogueGemPrice <= maxGemPrice)));
  }
  public bool IsValidDynamicChallengeReward(string id, int[] gemPrices, int[] pearlPrices)
  {
    // Non-outfits pass at once. Outfits must not be owned, and they need a positive price in one
    // currency that lies within that currency's inclusive range, taken from elements 0 and 1. For
    // example, with gemPrices {20, 60} a gem price of 40 passes. Both arrays need at least two
    // elements whenever the outfit branch runs.
    return informationData.Category != ItemInformationData.Categories.Outfit || (Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find((Item o) => { return o.ID == id; }) == null
      && ((StoreData.ProcessedCataloguePearlPrice.IsPositive() && StoreData.ProcessedCataloguePearlPrice >= pearlPrices[0] && StoreData.ProcessedCataloguePearlPrice <= pearlPrices[1])
        || (StoreData.ProcessedCatalogueGemPrice.IsPositive() && StoreData.ProcessedCatalogueGemPrice >= gemPrices[0] && StoreData.ProcessedCatalogueGemPrice <= gemPrices[1])));
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  public bool IsPurchasable(string id, bool handleUpgrades = false, bool handleLevelRequired = false, bool handleSubscription = true, bool ignoreUnlocked = false)
  {
    // Checks run left to right and stop at the first failure. The subscription check is on by
    // default, while the upgrade and level checks are off unless requested; ignoreUnlocked skips
    // only the unlock test.
    return purchasable
      && (StoreData.ProcessedCatalogueGemPrice > 0 || StoreData.ProcessedCataloguePearlPrice > 0)
      && (ignoreUnlocked || informationData.IsUnlocked)
      && StoreData.IsAvailable
      && !Manager<GameManager>.Instance.ItemSystem.ReachedMaximumObjects(id)
      && (!handleUpgrades || (!OwnsUpgrade && OwnsRequiredEquipment))
      && (!handleSubscription || !informationData.VIPRequired || Manager<SubscriptionManager>.Instance.IsSubscribed)
      && (!handleLevelRequired || informationData.IsRequiredLevel);
  }
  public bool IsLockedAction(Character.Actions action)
  {
    // None tests total effective stacks and any other action tests that action's stacks. The stage
    // counts as locked when the count is not positive.
    return action == Character.Actions.None ? !InventoryData.EffectiveStacks().IsPositive() : !InventoryData.EffectiveStacks(action).IsPositive();
  }
  public bool IsLocked(params Character.Actions[] actions)
  {
    // Any general stacks unlock the stage outright, whatever actions are passed.
    if(InventoryData.EffectiveStacks().IsPositive())
      return false;

    int counter = 0;

    foreach(Character.Actions a in actions)
    {
      if(!IsLockedAction(a))
        counter++;
    }

    // The counter counts unlocked actions, so the stage is locked only when every listed action is
    // locked. With no actions the loop never runs, and the result follows the general stack check
    // alone.
    return !counter.IsPositive();
  }
  public bool IsDroppable
  {
    // Equipped equipment can't be dropped. The player's world must have an enum value of at most 1
    // or be the Tent, and Dropping must not be locked.
    get { return (informationData.Category != ItemInformationData.Categories.Equipment || !EquipmentData.Equiped) && ((int) Manager<GameManager>.Instance.Player.World3D.World <= 1 || Manager<GameManager>.Instance.Player.World3D.World == World3D.Worlds.Tent) && !IsLocked(Character.Actions.Dropping); }
  }
  public bool IsSalable
  {
    // IsLocked with no actions is true exactly when general effective stacks are not positive.
    get { return !IsLocked() && Salable; }
  }

  //============================================================================
  /* PUBLIC METHODS */
  public override void Initialize()
  {
    // All sub-records are initialized before Optimize runs, because Optimize reads the purchasable
    // flag and prunes the sub-records.
    informationData.Initialize();
    inventoryData.Initialize();
    worldData.Initialize();
    storeData.Initialize();

    Optimize();
  }

  /// <summary>
  /// The categories are joined with "/", so two categories X and Y give "X/Y".
  /// </summary>
  public string GetPath { get { return string.Join("/", GetCategories().ToArray()); } }

  public List<string> GetCategories()
  {
    List<string> categories = new List<string>();

    informationData.AddCategory(categories);

    return categories;
  }
  public List<string> GetLabels
  {
    get
    {
      List<string> labels = new List<string>();

      labels.AddRange(GetCategories());

      // Adds the theme with "Pack" appended; a theme of Forest gives "ForestPack".
      labels.Add(string.Format("{0}Pack", informationData.Theme));

      if(informationData.VIPRequired)
        labels.Add("VIP");

      return labels;
    }
  }

  /* NUTS & BOLTS */
  public override void Optimize()
  {
    informationData.Optimize();

    // Store data is optimized only for stages that can't be bought. ItemStoreData.Optimize empties
    // the month list, and IsPurchasable still reads that list through StoreData.IsAvailable.
    if(!purchasable)
      storeData.Optimize();

    inventoryData.Optimize();
    worldData.Optimize();

    base.Optimize();
  }
  //============================================================================

  /* PRE-DEFINED */
  public void CopyData(ItemStageData originalData)
  {
    purchasable = originalData.Purchasable;
    salable = originalData.Salable;

    // Store data is copied only for purchasable stages; otherwise this stage keeps its own store
    // values.
    if(purchasable)
      storeData.CopyData(originalData.StoreData);

    informationData.CopyData(originalData.InformationData);
    inventoryData.CopyData(originalData.InventoryData);
    worldData.CopyData(originalData.WorldData);
  }
}
//-------------------------------------------------------------------------------------------------
