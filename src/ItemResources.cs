using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item types: every item data prefab under Resources/Prefabs/&lt;folder&gt;, with the resource
/// components marked as such and grouped by theme for the catalogue.
/// </summary>
public class ItemResources : ObjectResources<Item> {
	private Dictionary<ItemInformationData.Themes, List<ItemResourceData>> themeObjects;

	/// <param name="loadResources">Loads each item's appearance now instead of on first use.</param>
	/// <param name="initializeData">Prepares each resource component's current stage, as an item does when it wakes up.</param>
	/// <param name="onlyPurchasable">Keeps only items that have a purchasable stage.</param>
	public ItemResources(string _folder, bool loadResources, bool initializeData, bool onlyPurchasable) : base(_folder) {
		themeObjects = new Dictionary<ItemInformationData.Themes, List<ItemResourceData>>();
		foreach(ItemInformationData.Themes theme in Enum.GetValues(typeof(ItemInformationData.Themes))) {
			themeObjects.Add(theme, new List<ItemResourceData>());
		}

		foreach(string id in new List<string>(objects.Keys)) {
			ItemResourceData data = (ItemResourceData)objects[id];
			if(onlyPurchasable && !data.Component.Data.Stages.Exists(s => s.Purchasable)) {
				objects.Remove(id);
				continue;
			}

			data.Component.IsResourceComponent = true;
			if(initializeData) {
				data.Component.Data.Initialize();
				data.Component.CurrentStage.Initialize();
			}
			if(loadResources) {
				data.LoadResource();
			}
			themeObjects[data.Component.CurrentStage.InformationData.Theme].Add(data);
		}
	}

	/// <summary>
	/// The items of each theme (pack), every theme present even when empty.
	/// </summary>
	public Dictionary<ItemInformationData.Themes, List<ItemResourceData>> ThemeObjects { get { return themeObjects; } }

	/// <summary>
	/// The resource component of the item, or null for an unknown ID.
	/// </summary>
	public Item GetItem(string id) {
		ObjectResourceData<Item> data = objects.Get(id);
		return data != null ? data.Component : null;
	}

	protected override ObjectResourceData<Item> CreateData(GameObject prefab, Item component) {
		return new ItemResourceData(prefab, component);
	}
}
