using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's category dictionaries: the catalogue (everything but outfits) and the outfits,
/// filled from the loaded items and sorted once the items are loaded.
/// </summary>
public class StoreManager : Manager<StoreManager>
{
	#region Fields
	private Dictionary<string, StoreCategory> catalogue = new Dictionary<string, StoreCategory>();
	private Dictionary<string, StoreCategory> outfits = new Dictionary<string, StoreCategory>();
	#endregion

	#region Properties
	/// <summary>
	/// Purchasable items by main category (e.g. "Decoration").
	/// </summary>
	public Dictionary<string, StoreCategory> Catalogue { get { return catalogue; } }

	/// <summary>
	/// Purchasable outfit items by outfit type.
	/// </summary>
	public Dictionary<string, StoreCategory> Outfits { get { return outfits; } }
	#endregion

	#region Methods
	/// <summary>
	/// Fills both dictionaries from the loaded items, then sorts every category so that items
	/// forced to be available come first.
	/// </summary>
	public void SortDictionary()
	{
		catalogue.Clear();
		outfits.Clear();

		foreach (ObjectResourceData<Item> resource in Manager<GameManager>.Instance.ItemSystem.Resources.Objects.Values)
		{
			Item item = resource.Component;
			if (item == null || !item.Data.IsPurchasable())
				continue;

			if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit)
				AddItem(outfits, item.CurrentStage.OutfitData.OutfitType.ToString(), item);
			else
				AddItem(catalogue, item.CurrentStage.InformationData.Category.ToString(), item);
		}

		foreach (StoreCategory category in catalogue.Values)
			category.SortList();

		foreach (StoreCategory category in outfits.Values)
			category.SortList();
	}

	private void AddItem(Dictionary<string, StoreCategory> categories, string id, Item item)
	{
		StoreCategory category;
		if (!categories.TryGetValue(id, out category))
		{
			category = new StoreCategory(id);
			categories.Add(id, category);
		}

		category.Objects.Add(item);
	}
	#endregion
}
