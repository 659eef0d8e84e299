using System;
using System.Collections;
using UnityEngine;

//-------------------------------------------------------------------------------------------------

/// <summary>
/// How an item sits in the world: its transform, what it plants or buries, and stacking of items
/// on flat surfaces (a surface and the item placed on it point at each other as LinkedItem).
/// </summary>
[Serializable]
public class ItemWorldData : ItemBaseData
{
  /* MEMBERS */
  //----------------------------------------------------------------------------
  [SerializeField]
  private ItemTransformData transformData = new ItemTransformData();

  [SerializeField]
  private float floaterOffset = 1f;

  [SerializeField]
  private bool buriable;

  [SerializeField]
  private string plantCreatedID = string.Empty;

  [SerializeField]
  private bool isFlatSurface;

  [SerializeField]
  private float surfaceOffset;

  [SerializeField]
  private bool isPlacable;

  /// <summary>
  /// Runtime state, not serialized.
  /// </summary>
  private bool buried;
  private Item linkedItem;

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public ItemTransformData TransformData
  {
    get { return transformData; }
  }
  public float FloaterOffset
  {
    get { return floaterOffset; }
    set { floaterOffset = value; }
  }
  public bool Buriable
  {
    get { return buriable; }
    set { buriable = value; }
  }
  public bool Buried
  {
    get { return buried; }
    set { buried = value; }
  }
  /// <summary>
  /// The plant a seed grows into when farmed; empty for items that plant nothing.
  /// </summary>
  public string PlantCreatedID
  {
    get { return plantCreatedID; }
    set { plantCreatedID = value; }
  }
  public bool CreatesPlant
  {
    get { return !string.IsNullOrEmpty(plantCreatedID); }
  }
  /// <summary>
  /// Other items can be placed on top of this one, raised by SurfaceOffset.
  /// </summary>
  public bool IsFlatSurface
  {
    get { return isFlatSurface; }
    set { isFlatSurface = value; }
  }
  public float SurfaceOffset
  {
    get { return surfaceOffset; }
    set { surfaceOffset = value; }
  }
  /// <summary>
  /// This item can be placed on a flat surface.
  /// </summary>
  public bool IsPlacable
  {
    get { return isPlacable; }
    set { isPlacable = value; }
  }
  public Item LinkedItem
  {
    get { return linkedItem; }
  }

  //============================================================================
  /* PUBLIC METHODS */
  /// <summary>
  /// Places item on surface: the two items now point at each other.
  /// </summary>
  public void UpdateLinkedItem(Item surface, Item item)
  {
    RemoveLinkedItem();

    linkedItem = surface;
    surface.CurrentStage.WorldData.linkedItem = item;
  }
  /// <summary>
  /// Takes this item off its surface (or the item off this surface), on both sides.
  /// </summary>
  public void RemoveLinkedItem()
  {
    if(linkedItem != null && linkedItem.CurrentStage.WorldData.linkedItem != null)
      linkedItem.CurrentStage.WorldData.linkedItem = null;

    linkedItem = null;
  }

  //----------------------------------------------------------------------------
  /* SAVE DATA */
  /// <summary>
  /// Restores the link to the saved item once both are loaded: whichever of the two loads second
  /// finds the other in the world and links them.
  /// </summary>
  public void SetData(Hashtable data, Item item)
  {
    string id = data.Get("ID");
    int x = HandleData.StringToInt(0, data.Get("X"));
    int y = HandleData.StringToInt(0, data.Get("Y"));
    int layer = HandleData.StringToInt(0, data.Get("Layer"));

    Item other = Manager<GameManager>.Instance.ItemSystem.Objects.Find(o => o != item && o.ID == id && o.DataPositionX == x && o.DataPositionZ == y && o.WorldLayer == layer);
    if(other == null)
      return;

    if(isFlatSurface)
      other.CurrentStage.WorldData.UpdateLinkedItem(item, other);
    else
      UpdateLinkedItem(other, item);
  }
  /// <summary>
  /// Where the linked item stands, so it can be found again on load.
  /// </summary>
  public Hashtable GetData()
  {
    Hashtable data = new Hashtable();

    if(linkedItem != null)
    {
      data.Set("ID", linkedItem.ID);
      data.Set("X", linkedItem.DataPositionX);
      data.Set("Y", linkedItem.DataPositionZ);
      data.SetIf("Layer", linkedItem.WorldLayer, linkedItem.WorldLayer > 0);
    }

    return data;
  }

  //----------------------------------------------------------------------------
  /* NUTS & BOLTS */
  public override void Optimize()
  {
    transformData.Optimize();

    base.Optimize();
  }
  //============================================================================

  /* PRE-DEFINED */
  public void CopyData(ItemWorldData originalData)
  {
    transformData.CopyData(originalData.TransformData);
    floaterOffset = originalData.FloaterOffset;
    buriable = originalData.Buriable;
    plantCreatedID = originalData.PlantCreatedID;
    isFlatSurface = originalData.IsFlatSurface;
    surfaceOffset = originalData.SurfaceOffset;
    isPlacable = originalData.IsPlacable;
  }
}
//-------------------------------------------------------------------------------------------------
