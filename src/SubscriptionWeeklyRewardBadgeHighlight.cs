using UnityEngine;

/// <summary>
/// One highlighted reward of the weekly subscription icon: a currency, XP or an item shown under
/// the given transform, which holds the Currency (Gems, Pearls, SpeedUps), XP and Item
/// (ObjectHolder/Object) parts.
/// </summary>
public class SubscriptionWeeklyRewardBadgeHighlight
{
	#region Variables

	private Transform currency;
	private Transform xp;
	private Transform item;
	private Transform itemObject;

	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;

	#endregion

	#region Creation

	public SubscriptionWeeklyRewardBadgeHighlight(Transform highlight)
	{
		currency = highlight.FindChild("Currency");
		xp = highlight.FindChild("XP");
		item = highlight.FindChild("Item");
		itemObject = item.FindChild("ObjectHolder/Object");

		cachedRenderer = itemObject.GetComponent<Renderer>();
		cachedMeshFilter = itemObject.GetComponent<MeshFilter>();
	}

	#endregion

	#region Updating

	private void ShowPart(Transform part)
	{
		currency.gameObject.SetActive(part == currency);
		xp.gameObject.SetActive(part == xp);
		item.gameObject.SetActive(part == item);
	}

	public void UpdateBadge(Currency.Types currencyType)
	{
		ShowPart(currency);

		currency.FindChild("Gems").gameObject.SetActive(currencyType == Currency.Types.Gems);
		currency.FindChild("Pearls").gameObject.SetActive(currencyType == Currency.Types.Pearls);
		currency.FindChild("SpeedUps").gameObject.SetActive(currencyType == Currency.Types.SpeedUps);
	}

	/// <summary>
	/// Highlights XP.
	/// </summary>
	public void UpdateBadge()
	{
		ShowPart(xp);
	}

	public void UpdateBadge(Item highlightedItem)
	{
		ShowPart(item);

		highlightedItem.CreateItemAppearence();
		itemObject.SetLocal(highlightedItem.CurrentStage.InventoryData.TransformData.TransformData, false);
		highlightedItem.UpdateMesh(cachedMeshFilter);
		highlightedItem.UpdateMaterials(cachedRenderer, false);
	}

	#endregion
}
