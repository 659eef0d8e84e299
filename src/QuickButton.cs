/*
 * Base quick-slot button that displays an item's mesh and materials. A null item marks the slot
 * free and disables it. UpdateButton places the mesh with the item's inventory transform, lets
 * subclasses fill the amount label through the UpdateLabel hook, then enables it.
 */
using System;
using UnityEngine;

public class QuickButton : UIObject
{
	#region Variable(s)

	protected Renderer cachedRenderer;
	protected MeshFilter cachedMeshFilter;
	protected UILabel amountLabel;
	protected Item item;

	#endregion

	#region Properties

	public Item Item { get { return item; } }
	/// <summary>
	/// Free and Occupied are exact opposites, both derived from whether item is null.
	/// </summary>
	public bool Free { get { return item == null; } }
	public bool Occupied { get { return item != null; } }

	#endregion

	#region Methods

	// Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Object", CachedTransform.FindChild("ObjectHolder/Object"));
		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
	}

	// Update Methods

	public virtual void UpdateButton(Item _item)
	{
		item = _item;

		if(item != null)
		{
			// The stage's inventory transform data positions the object inside its holder.
			cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
			// Called after item is assigned and before the mesh is applied, so overrides can read
			// item.
			UpdateLabel();
			item.UpdateMesh(cachedMeshFilter);
			item.UpdateMaterials(cachedRenderer);
			Enable();
		}
		else
		{
			cachedTransforms["Object"].ResetLocal();
			amountLabel.text = string.Empty;
			cachedMeshFilter.sharedMesh = null;
			Disable();
		}
	}
	
	/// <summary>
	/// Does nothing here. Subclasses override it to write amountLabel.
	/// </summary>
	public virtual void UpdateLabel()
	{
	}

	#endregion
}
