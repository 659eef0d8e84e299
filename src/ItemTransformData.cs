/*
 * Holds an optional transform and mesh override for an item. When overrideTransform is off,
 * Position, EulerAngles and Scale read as zero, zero and one whatever is stored. Optimize then
 * discards the stored TransformData. CopyData copies the flags and the mesh reference and builds a
 * new TransformData from the source's.
 */
using UnityEngine;

[System.Serializable]
public class ItemTransformData : ItemBaseData
{
  /* MEMBERS */
  
  
  //----------------------------------------------------------------------------
  [SerializeField]
  private bool overrideTransform;

  [SerializeField]
  private bool overrideObject;

  [SerializeField]
  private Mesh customObject;

  [SerializeField]
  private TransformData transformData = new TransformData();

  //----------------------------------------------------------------------------
  /* GETTERS & SETTERS */
  public bool OverrideTransform
  {
    get { return overrideTransform; }
    set { overrideTransform = value; }
  }
  public bool OverrideObject
  {
    get { return overrideObject; }
    set { overrideObject = value; }
  }
  public Mesh CustomObject
  {
    get { return customObject; }
    set { customObject = value; }
  }
  public TransformData TransformData
  {
    get { return transformData; }
  }
  public Vector3 Position
  {
    // The stored values show only under the override; otherwise the item gets a neutral offset.
    get { return overrideTransform ? transformData.Position : Vector3.zero; }
    set { transformData.Position = value; }
  }
  public Vector3 EulerAngles
  {
    get { return overrideTransform ? transformData.EulerAngles : Vector3.zero; }
    set { transformData.EulerAngles = value; }
  }
  public Vector3 Scale
  {
    // The neutral scale is one, not zero, so an item without the override keeps its original size.
    get { return overrideTransform ? transformData.Scale : Vector3.one; }
    set { transformData.Scale = value; }
  }

  //============================================================================
  /* NUTS & BOLTS */

  public override void Optimize()
  {
    // The stored transform is dropped only when the override is off, and the null check keeps a
    // second Optimize call from clearing it again.
    if(!overrideTransform && transformData != null)
    {
      transformData.Clear();
      transformData = null;
    }

    base.Optimize();
  }
  //----------------------------------------------------------------------------

  /* PRE-DEFINED */
  public void CopyData(ItemTransformData originalData)
  {
    overrideTransform = originalData.OverrideTransform;
    overrideObject = originalData.OverrideObject;
    customObject = originalData.CustomObject;

    // A new TransformData is built from the source's, so later edits to either item don't affect
    // the other.
    transformData = new TransformData(originalData.TransformData);
  }
}
//-------------------------------------------------------------------------------------------------
