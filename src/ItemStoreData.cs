/*
 * Holds the store and catalogue pricing and availability of an item, plus runtime links to the
 * categories and store that list it and counters saved per item. Raw prices are serialized. The
 * Processed getters adapt them to the current build and apply the subscriber discount through
 * ProcessPrice. With pearls inactive, a pearl-only price turns into a gem price scaled by 250, and
 * pearl prices read as 0. Availability is either permanent or set per month through a list that
 * AddMonth keeps in month order. SetData loads counters from a save table, and GetData writes them
 * back into that same table.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Collections;

//-------------------------------------------------------------------------------------------------

[Serializable]
public class ItemStoreData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private int storeGemPrice = 5;

  [SerializeField]
  private int storePearlPrice;

  [SerializeField]
  private int storeSalePrice = 2;

  [SerializeField]
  private int catalogueGemPrice = 10;

  [SerializeField]
  private int cataloguePearlPrice;

  [SerializeField]
  private bool purchaseLimit;

  [SerializeField]
  private int numberOfPurchases = 1;

  [SerializeField]
  private bool alwaysAvailable = true;

  [SerializeField]
  private bool forcedAvailable = false;

  [SerializeField]
  private Date.Months month;

  [SerializeField]
  private List<StoreAvailability> monthsAvailable = new List<StoreAvailability>();

  [SerializeField]
  private GameObject alternateObject;

  //----------------------------------------------------------------------------

  private CatalogueCategory linkedCatalogueCategory;
  /// <summary>
  /// These links and counters have no SerializeField, so they live only at runtime. Optimize sets
  /// the three links back to null.
  /// </summary>
  private CatalogueCategory linkedOutfitCategory;

  private Store linkedStore;

  private Hashtable saveData;

  private int counterIndex;
  private int locationIndex = 0;

  private int timesBought;

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public int StoreGemPrice
  {
    get { return storeGemPrice; }
    set { storeGemPrice = value; }
  }
  public int ProcessedStoreGemPrice
  {
    get
    {
      // A pearl-only price becomes a gem price when pearls are off. For example, a pearl price of
      // 3 with a neutral gem price becomes 750 before any discount.
      if(!BuildProfile.Instance.PearlsActive && storeGemPrice.IsNeutral() && storePearlPrice.IsPositive())
        return ProcessPrice(storePearlPrice * 250);
      
      return ProcessPrice(storeGemPrice);
    }
  }
  public int StorePearlPrice
  {
    get { return storePearlPrice; }
    set { storePearlPrice = value; }
  }
  public int ProcessedStorePearlPrice
  {
    get { return BuildProfile.Instance.PearlsActive ? ProcessPrice(storePearlPrice) : 0; }
  }
  public int StoreSalePrice
  {
    get { return storeSalePrice; }
    set { storeSalePrice = value; }
  }
  public int CatalogueGemPrice
  {
    get { return catalogueGemPrice; }
    set { catalogueGemPrice = value; }
  }
  public int ProcessedCatalogueGemPrice
  {
    get
    {
      if(!BuildProfile.Instance.PearlsActive && catalogueGemPrice.IsNeutral() && cataloguePearlPrice.IsPositive())
        return ProcessPrice(cataloguePearlPrice * 250);

      return ProcessPrice(catalogueGemPrice);
    }
  }
  public int ProcessedSalePrice
  {
    get
    {
      // In each currency the store price is used when it is positive and below the catalogue
      // price; otherwise the catalogue price is used. For example, a store price of 5 against a
      // catalogue price of 10 gives 5, and a store price of 0 gives 10. No subscriber discount is
      // applied here.
      int gemPrice = storeGemPrice.IsPositive() && storeGemPrice < catalogueGemPrice ? storeGemPrice : catalogueGemPrice;
      int pearlPrice = storePearlPrice.IsPositive() && storePearlPrice < cataloguePearlPrice ? storePearlPrice : cataloguePearlPrice;

      if(!BuildProfile.Instance.PearlsActive && gemPrice.IsNeutral() && pearlPrice.IsPositive())
        return pearlPrice * 250;
      
      return gemPrice;
    }
  }
  public int CataloguePearlPrice
  {
    get { return cataloguePearlPrice; }
    set { cataloguePearlPrice = value; }
  }
  public int ProcessedCataloguePearlPrice
  {
    get { return BuildProfile.Instance.PearlsActive ? ProcessPrice(cataloguePearlPrice) : 0; }
  }
  public bool PurchaseLimit
  {
    get { return purchaseLimit; }
    set { purchaseLimit = value; }
  }
  public int NumberOfPurchases
  {
    get { return numberOfPurchases; }
    set { numberOfPurchases = value; }
  }
  public bool AlwaysAvailable
  {
    get { return alwaysAvailable; }
    set { alwaysAvailable = value; }
  }
  public bool ForcedAvailable
  {
    get { return forcedAvailable; }
    set { forcedAvailable = value; }
  }
  public Date.Months Month
  {
    get { return month; }
    set { month = value; }
  }
  public List<StoreAvailability> MonthsAvailable
  {
    get { return monthsAvailable; }
  }
  public GameObject AlternateObject
  {
    get { return alternateObject; }
    set { alternateObject = value; }
  }
  public CatalogueCategory LinkedCatalogueCategory
  {
    get { return linkedCatalogueCategory; }
    set { linkedCatalogueCategory = value; }
  }
  public CatalogueCategory LinkedOutfitCategory
  {
    get { return linkedOutfitCategory; }
    set { linkedOutfitCategory = value; }
  }
  public Store LinkedStore
  {
    get { return linkedStore; }
    set { linkedStore = value; }
  }
  public int CounterIndex
  {
    get { return counterIndex; }
    set { counterIndex = value; }
  }
  public int LocationIndex
  {
    get { return locationIndex; }
    set { locationIndex = value; }
  }
  public int TimesBought
  {
    get { return timesBought; }
    set { timesBought = value; }
  }

  public StoreAvailability AvailableThisMonth
  {
    // Searches the list on every call, comparing against the current month. It returns null when
    // no entry matches.
    get { return monthsAvailable.Find((StoreAvailability a) => { return a.Month == TimeData.Month(); }); }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */


  public bool IsForcedAvailable
  {
    // && binds first, so the result is true either when both permanent flags are set or when this
    // month's entry is forced.
    get { return alwaysAvailable && forcedAvailable || (AvailableThisMonth != null && AvailableThisMonth.ForcedAvailable); }
  }
  public bool IsAvailable
  {
    // Permanent availability short-circuits, so the month list is only searched when
    // alwaysAvailable is false.
    get { return alwaysAvailable || (AvailableThisMonth != null && AvailableThisMonth.IsAvailable); }
  }

  //============================================================================
  /* PUBLIC METHODS */
  public bool IsSubscribed { get { return Application.isPlaying && Manager<SubscriptionManager>.Instance != null && Manager<SubscriptionManager>.Instance.IsSubscribed; } }
  //----------------------------------------------------------------------------
  public int ProcessPrice(int amount)
  {
    // Subscribers get DiscountPercentage taken off, rounded; 100 with a discount of 0.25 gives 75.
    // Outside play mode, or with no subscription manager, the amount is returned unchanged.
    return IsSubscribed ? Mathf.RoundToInt(amount * (1f - Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentage)) : amount;
  }

  /// <summary>
  /// Keeps the list ascending and free of duplicate months. An existing month returns early. A new
  /// month is inserted before the first later month, or appended when none is later, so adding May
  /// to [Mar, Jul] gives [Mar, May, Jul].
  /// </summary>
  public void AddMonth(Date.Months _month)
  {
    if (monthsAvailable.IsFilled())
    {
      if (monthsAvailable.Find((StoreAvailability m) => { return m.Month == _month; }) != null)
        return;

      StoreAvailability newMonth = monthsAvailable.Find((StoreAvailability m) => { return m.Month > _month; });

      if (newMonth != null)
      {
        monthsAvailable.Insert(monthsAvailable.IndexOf(newMonth), new StoreAvailability(_month));

        return;
      }
    }

    monthsAvailable.Add(new StoreAvailability(_month));
  }

  public void ClearMonths()
  {
    // Each non-null entry is cleared before the list itself is emptied.
    monthsAvailable.FindAll((StoreAvailability m) => { return m != null; }).ForEach((StoreAvailability m) => { m.Clear(); });

    monthsAvailable.Clear();
  }

  public void SetData(Hashtable _saveData)
  {
    // The table reference is kept, so a later GetData writes into the same table instead of a new
    // one.
    saveData = _saveData;

    if (saveData.IsFilled())
    {
      counterIndex = HandleData.StringToInt(0, saveData.Get("Counter"));
      locationIndex = HandleData.StringToInt(0, saveData.Get("Location"));

      timesBought = HandleData.StringToInt(0, saveData.Get("TimesBought"));
    }
  }
  /// <summary>
  /// A table is created only for items linked to a store that have none yet.
  /// </summary>
  public Hashtable GetData(string id)
  {
    if(linkedStore != null && saveData == null)
      saveData = new Hashtable();

    saveData.Set("ID", id);

    // Counters are written only when they are positive; a zero is left out of the table.
    saveData.SetIf("Counter", counterIndex, counterIndex > 0);
    saveData.SetIf("Location", locationIndex, locationIndex > 0);

    saveData.SetIf("TimesBought", timesBought, timesBought > 0);

    return saveData;
  }

  //----------------------------------------------------------------------------
  /* NUTS & BOLTS */
  public override void Clear()
  {
    // ClearMonths has already cleared each entry, and the list reference is then dropped as well.
    ClearMonths();
    monthsAvailable = null;
  }
  public override void Optimize()
  {
    linkedCatalogueCategory = null;
    linkedOutfitCategory = null;

    linkedStore = null;

    // Each month entry is cleared as the list is emptied, so optimized store data keeps no month
    // availability.
    monthsAvailable.Clear((StoreAvailability m) => { m.Clear(); });

    base.Optimize();
  }
  //============================================================================

  /* PRE-DEFINED */
  public void CopyData(ItemStoreData originalData)
  {
    storeGemPrice = originalData.StoreGemPrice;
    storePearlPrice = originalData.StorePearlPrice;
    storeSalePrice = originalData.StoreSalePrice;

    catalogueGemPrice = originalData.CatalogueGemPrice;
    cataloguePearlPrice = originalData.CataloguePearlPrice;

    purchaseLimit = originalData.PurchaseLimit;
    numberOfPurchases = originalData.NumberOfPurchases;

    alwaysAvailable = originalData.AlwaysAvailable;
    forcedAvailable = originalData.ForcedAvailable;

    // The list is resized to the source's count and then copied entry by entry, so the two lists
    // hold separate entries.
    monthsAvailable.Update(originalData.MonthsAvailable.Count);

    for(int i = 0; i < monthsAvailable.Count; i++)
      monthsAvailable[i].CopyData(originalData.MonthsAvailable[i]);
  }
}
//-------------------------------------------------------------------------------------------------
