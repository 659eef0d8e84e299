using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The museum's collections: for each kind of collectable (bugs, fish, shells, badges) every
/// collectable item of that kind and whether it has been donated, plus the display furniture that
/// shows a completed collection. Saved as one list of the donated collectables.
/// </summary>
public class MuseumSystem : MonoBehaviour
{
	private Dictionary<ItemCollectableData.CollectableTypes, CollectableData> collectables;

	/// <summary>
	/// The collections by kind; they list the collectable items once the items are loaded.
	/// </summary>
	public Dictionary<ItemCollectableData.CollectableTypes, CollectableData> Collectables
	{
		get
		{
			if (collectables == null)
			{
				collectables = new Dictionary<ItemCollectableData.CollectableTypes, CollectableData>();
				foreach (ItemCollectableData.CollectableTypes type in Enum.GetValues(typeof(ItemCollectableData.CollectableTypes)))
				{
					collectables.Add(type, new CollectableData());
				}
			}

			AddCollectableItems();
			return collectables;
		}
	}

	private bool itemsAdded;

	/// <summary>
	/// Every collectable item joins the collection of its kind, once the item system has its
	/// resources.
	/// </summary>
	private void AddCollectableItems()
	{
		ItemSystem itemSystem = Manager<GameManager>.Instance.ItemSystem;
		if (itemsAdded || itemSystem == null || itemSystem.Resources == null)
		{
			return;
		}

		itemsAdded = true;
		foreach (ObjectResourceData<Item> data in itemSystem.Resources.Objects.Values)
		{
			ItemStageData stage = data.Component.CurrentStage;
			if (stage.InformationData.Category == ItemInformationData.Categories.Collectable && stage.CollectableData != null)
			{
				collectables[stage.CollectableData.CollectableType].Add(data.ID, stage.CollectableData.CollectableType);
			}
		}
	}

	/// <summary>
	/// Display furniture of a collection registers itself, and shows whether it is complete.
	/// </summary>
	public void Add(ItemCollectableData.CollectableTypes collectableType, FurnitureObject furnitureObject)
	{
		Collectables[collectableType].Add(furnitureObject);
	}

	/// <summary>
	/// Each collection picks the donated collectables it holds out of the saved list.
	/// </summary>
	public void SetList(ArrayList saveData)
	{
		foreach (CollectableData collection in Collectables.Values)
		{
			collection.SetList(saveData);
		}
	}

	public void GetList(Hashtable data)
	{
		ArrayList list = new ArrayList();
		foreach (CollectableData collection in Collectables.Values)
		{
			list.AddRange(collection.GetList());
		}

		data.SetIf("MuseumSystem", list, list.IsFilled());
	}
}
