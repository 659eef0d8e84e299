using UnityEngine;

/// <summary>
/// Buying an item offered in the world: its name, description and store price, in pearls when
/// it has a pearl price and in gems otherwise. Buying or closing goes back to the game.
/// </summary>
public class BuyItemMenu : Menu
{
	#region Variables

	private Item item;

	private UILabel titleLabel;
	private UILabel descriptionLabel;
	private UILabel priceLabel;

	#endregion

	#region Properties

	private Currency.Types CurrencyType
	{
		get
		{
			return item.CurrentStage.StoreData.ProcessedStorePearlPrice.IsPositive() && BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems;
		}
	}

	private int Price
	{
		get
		{
			return CurrencyType == Currency.Types.Pearls ? item.CurrentStage.StoreData.ProcessedStorePearlPrice : item.CurrentStage.StoreData.ProcessedStoreGemPrice;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Content", CachedTransform.FindChild("Anchor_Bottom/Content"));
		cachedTransforms.Add("Gems", cachedTransforms["Content"].FindChild("BuyButton/Gems"));
		cachedTransforms.Add("Pearls", cachedTransforms["Content"].FindChild("BuyButton/Pearls"));

		titleLabel = cachedTransforms["Content"].FindChild("Title").GetComponent<UILabel>();
		descriptionLabel = cachedTransforms["Content"].FindChild("Description").GetComponent<UILabel>();
		priceLabel = cachedTransforms["Content"].FindChild("BuyButton/Price").GetComponent<UILabel>();
	}

	#endregion

	#region Item

	public void UpdateItem(Item item)
	{
		this.item = item;
	}

	public override void Enable()
	{
		base.Enable();

		titleLabel.text = item.LocalizedDisplayName;
		descriptionLabel.text = item.LocalizedDescription;
		priceLabel.text = Price.ToString();

		cachedTransforms["Gems"].gameObject.SetActive(CurrencyType == Currency.Types.Gems);
		cachedTransforms["Pearls"].gameObject.SetActive(CurrencyType == Currency.Types.Pearls);
	}

	/// <summary>
	/// Buys the item; a failed purchase (not enough currency, a full inventory) leaves the menu
	/// open under the message that says why.
	/// </summary>
	public void Buy()
	{
		if (Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, CurrencyType, Price))
		{
			Close();
		}
	}

	public void Close()
	{
		Manager<MenuManager>.Instance.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
	}

	#endregion
}
