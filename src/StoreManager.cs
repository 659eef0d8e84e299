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

			List<string> path = GetPath(item);
			if (item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit)
				AddItem(outfits, path.GetRange(1, path.Count - 1), item);
			else
				AddItem(catalogue, path, item);
		}

		foreach (StoreCategory category in catalogue.Values)
			category.SortList();

		foreach (StoreCategory category in outfits.Values)
			category.SortList();
	}

	/// <summary>
	/// The item's category path, e.g. Flora/Seedbox or Decoration/Furniture/Bed: the item sits in
	/// the deepest category, which the shop and the quick inventory look up by id.
	/// </summary>
	private List<string> GetPath(Item item)
	{
		ItemStageData stage = item.CurrentStage;
		List<string> path = new List<string> { stage.InformationData.Category.ToString() };
		switch (stage.InformationData.Category)
		{
			case ItemInformationData.Categories.Decoration:
				path.Add(stage.DecorationData.DecorationType.ToString());
				if (stage.DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Furniture)
					path.Add(stage.DecorationData.FurnitureData.FurnitureType.ToString());
				break;
			case ItemInformationData.Categories.Outfit:
				path.Add(stage.OutfitData.OutfitType.ToString());
				if (stage.OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Clothing)
					path.Add(stage.OutfitData.ClothingData.ClothingType.ToString());
				break;
			case ItemInformationData.Categories.Collectable:
				path.Add(stage.CollectableData.CollectableType.ToString());
				break;
			case ItemInformationData.Categories.Consumption:
				path.Add(stage.ConsumptionData.ConsumptionType.ToString());
				break;
			case ItemInformationData.Categories.Flora:
				path.Add(stage.FloraData.FloraType.ToString());
				break;
		}
		return path;
	}

	private void AddItem(Dictionary<string, StoreCategory> categories, List<string> path, Item item)
	{
		StoreCategory category = null;
		foreach (string id in path)
		{
			if (!categories.TryGetValue(id, out category))
			{
				category = new StoreCategory(id);
				categories.Add(id, category);
			}
			categories = category.Subcategories;
		}

		category.Objects.Add(item);
	}
	#endregion
}
