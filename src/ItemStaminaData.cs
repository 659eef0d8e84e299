/*
 * Holds stamina settings for equipment: a charge count, a cost per use, a refill cost and an
 * optional regeneration record. The field initializer always creates a default regeneration
 * record. The copy constructor replaces it with a copy of the source's record only when
 * regeneration is on, so copies without regeneration keep the defaults. RefillCostFormatted scales
 * the refill cost for builds without pearls. Optimize hands the regeneration record to the base
 * helper before the shared cleanup.
 */
using UnityEngine;
using System;

//-------------------------------------------------------------------------------------------------

[Serializable]
public class ItemStaminaData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private bool regeneration;

  [SerializeField]
  private int count = 5;

  [SerializeField]
  private int costPerUse = 1;

  [SerializeField]
  private int refillCost = 1;

  [SerializeField]
  private ItemStaminaRegenerationData regenerationData = new ItemStaminaRegenerationData();

  //----------------------------------------------------------------------------
  /* CONSTRUCTORS */
  public ItemStaminaData()
  {
  }
  public ItemStaminaData(ItemStaminaData originalData)
  {
    count = originalData.Count;
    costPerUse = originalData.CostPerUse;
    refillCost = originalData.RefillCost;
    regeneration = originalData.Regeneration;

    // When Regeneration is off, the copy keeps the fresh default record from the field initializer
    // instead of sharing or copying the source's record.
    if(regeneration)
      regenerationData = new ItemStaminaRegenerationData(originalData.RegenerationData);
  }

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public int Count
  {
    get { return count; }
    set { count = value; }
  }
  public int CostPerUse
  {
    get { return costPerUse; }
    set { costPerUse = value; }
  }
  public int RefillCost
  {
    get { return refillCost; }
    set { refillCost = value; }
  }
  public int RefillCostFormatted
  {
    // With pearls active the raw cost is returned. Otherwise it is multiplied by 250, so a refill
    // cost of 2 shows as 500.
    get { return BuildProfile.Instance.PearlsActive ? refillCost : refillCost * 250; }
  }
  public bool Regeneration
  {
    get { return regeneration; }
    set { regeneration = value; }
  }
  public ItemStaminaRegenerationData RegenerationData
  {
    get { return regenerationData; }
    set { regenerationData = value; }
  }

  //============================================================================
  /* NUTS & BOLTS */
  public override void Optimize()
  {
    // Unlike the conditional prune in ItemOutfitData, the regeneration record is passed on
    // whatever the Regeneration flag says.
    Optimize(ref regenerationData);

    base.Optimize();
  }
  //============================================================================
}
//-------------------------------------------------------------------------------------------------
