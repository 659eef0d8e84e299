/*
 * Holds the outfit settings of an item: a gender and slot type set in the inspector, a clothing
 * sub-record that only Clothing outfits use, and owned and equipped flags that exist only at
 * runtime. The copy constructor copies gender and slot type and deep-copies the clothing record
 * only for Clothing outfits. GetInactiveItem picks a fallback item for the slot from the item
 * resources. AddCategory appends category labels that a caller joins into a path. Optimize hands
 * the clothing record to the base helper for non-clothing types, then runs the shared cleanup.
 */
using System.Collections.Generic;

using UnityEngine;

//-------------------------------------------------------------------------------------------------

[System.Serializable]
public class ItemOutfitData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private PlayerData.Genders gender;

  [SerializeField]
  private OutfitTypes outfitType;

  [SerializeField]
  private ItemClothingData clothingData;

  /// <summary>
  /// Has no SerializeField and is private, so Unity does not save it with the asset; it starts
  /// false each run and is set at runtime.
  /// </summary>
  private bool owned = false;

  /// <summary>
  /// Also unserialized, so the equipped state lives only at runtime.
  /// </summary>
  private bool equiped;

  //----------------------------------------------------------------------------
  /* ENUMERATORS */
  //----------------------------------------------------------------------------
  public enum OutfitTypes
  {
    Headgear,
    Glasses,
    Shoes,
    Clothing
  }

  //----------------------------------------------------------------------------
  /* CONSTRUCTORS */
  public ItemOutfitData()
  {
  }
  public ItemOutfitData(ItemOutfitData originalData)
  {
    gender = originalData.Gender;
    outfitType = originalData.OutfitType;

    // For non-clothing types the copy's clothing field stays null, because the field has no
    // initializer and only this branch assigns it.
    if(outfitType == OutfitTypes.Clothing)
      clothingData = new ItemClothingData(originalData.ClothingData);
  }

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public PlayerData.Genders Gender
  {
    get { return gender; }
    set { gender = value; }
  }
  public OutfitTypes OutfitType
  {
    get { return outfitType; }
    set { outfitType = value; }
  }
  public ItemClothingData ClothingData
  {
    get { return clothingData; }
  }
  public bool Owned
  {
    get { return owned; }
    set { owned = value; }
  }
  public bool Equiped
  {
    get { return equiped; }
    set { equiped = value; }
  }

  //----------------------------------------------------------------------------
  /* CONVENIENCE GETTERS */
  public bool Clothing
  {
    get { return OutfitType == OutfitTypes.Clothing; }
  }
  public Item GetInactiveItem
  {
    get
    {
      // Each slot maps to one fixed resource ID. Clothing first asks its clothing record and uses
      // the fixed ID only when that returns null, so clothingData must be set for Clothing
      // outfits.
      switch(outfitType)
      {
        case OutfitTypes.Headgear:
          return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("HAT_AUDREYTOMBOY");
        case OutfitTypes.Glasses:
          return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("SUNGLASSES_CLASSIC");
        case OutfitTypes.Clothing:
          return clothingData.GetInactiveItem ?? Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("CLOTHING_M_WHITEFLOWERSAZURE");
        case OutfitTypes.Shoes:
          return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("SHOES_BOAT_BLUE");
        default:
          return null;
      }
    }
  }

  //============================================================================
  /* PUBLIC METHODS */
  public void AddCategory(List<string> list)
  {
    // The slot name always goes in first. A Clothing outfit also adds its clothing type name, so
    // it contributes two labels and other slots contribute one.
    list.Add(OutfitType.ToString());

    if(OutfitType == OutfitTypes.Clothing)
      list.Add(clothingData.ClothingType.ToString());
  }
  public bool Equals(ItemOutfitData outfitData)
  {
    // Gender, ownership and equipped state are ignored. Only the slot type has to match, plus the
    // clothing type when both are Clothing. The argument must not be null.
    return OutfitType == outfitData.outfitType && (!Clothing || clothingData.ClothingType == outfitData.ClothingData.ClothingType);
  }

  //----------------------------------------------------------------------------
  /* NUTS & BOLTS */
  public override void Optimize()
  {
    // The clothing record is handed to the base helper only when the slot is not Clothing;
    // clothing outfits keep theirs.
    if(outfitType != OutfitTypes.Clothing)
      Optimize<ItemClothingData>(ref clothingData);

    base.Optimize();
  }
  //============================================================================
}
//-------------------------------------------------------------------------------------------------
