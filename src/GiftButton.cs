/*
 * Gift button that sends an item to a Facebook friend through FacebookManager.SendGift. It is
 * updated either from a catalogue badge or directly from an item. Both paths decide whether the
 * item is giftable, set the Normal or Disabled state, and show at most one price, in gems or
 * pearls. HandleRequest branches on the source set at initialisation. The whole object is hidden
 * when the build profile has Facebook inactive.
 */
using System;
using UnityEngine;

public class GiftButton : Button
{
	#region Enum(s)

	public enum Sources
	{
		Store,
		Inventory
	}

	#endregion

	#region Variable(s)

	private Sources source;
	private Item item;
	private UILabel gemsLabel;
	private UILabel pearlsLabel;
	
	#endregion

	#region Initialization

	/// <summary>
	/// Runs the full parameterless initialisation first, then records the source. If only the
	/// parameterless overload is called, source stays Store, the enum's first value.
	/// </summary>
	public void InitializeBase(Sources source)
	{
		InitializeBase();

		this.source = source;
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("GemPrice", CachedTransform.FindChild("GemPrice"));
		cachedTransforms.Add("PearlPrice", CachedTransform.FindChild("PearlPrice"));

		// The price children are optional. Each label is looked up only when its parent exists.
		if(cachedTransforms["GemPrice"] != null)
		{
			gemsLabel = cachedTransforms["GemPrice"].FindChild("GemsLabel").GetComponent<UILabel>();
		}

		if(cachedTransforms["PearlPrice"] != null)
		{
			pearlsLabel = cachedTransforms["PearlPrice"].FindChild("PearlsLabel").GetComponent<UILabel>();
		}

		SetActive(gameObject, BuildProfile.Instance.FacebookActive);
	}

	#endregion

	#region Method(s)

	public void UpdateButtonWithBadge(CatalogueBadge badge)
	{
		item = badge != null ? badge.ItemBadge.Item : null;

		// Giftable means non-equipment and passing IsPurchasable(false, not owned). A null badge
		// gives a null item, so the button is disabled and both prices are hidden.
		bool purchasable = item != null && item.CurrentStage.InformationData.Category != ItemInformationData.Categories.Equipment && item.Data.IsPurchasable(false, !item.CurrentStage.IsOwned);

		UpdateState((purchasable ? States.Normal : States.Disabled));

		// The badge's currency decides which single price is shown.
		cachedTransforms["GemPrice"].gameObject.SetActive(purchasable && badge.ItemBadge.CurrencyType == Currency.Types.Gems);
		cachedTransforms["PearlPrice"].gameObject.SetActive(purchasable && badge.ItemBadge.CurrencyType == Currency.Types.Pearls);

		if(purchasable)
		{
			gemsLabel.text = badge.ItemBadge.Amount.ToString();
			pearlsLabel.text = badge.ItemBadge.Amount.ToString();
		}
	}
	
	public void UpdateButtonWithItem(Item item, bool updateCurrency = false, bool handlePurchasable = false)
	{
		// With handlePurchasable false, the IsPurchasable check is skipped, so any non-equipment
		// item counts as giftable.
		bool purchasable = item != null && item.CurrentStage.InformationData.Category != ItemInformationData.Categories.Equipment && (!handlePurchasable || item.Data.IsPurchasable(false, !item.CurrentStage.IsOwned));
		
        this.item = item;

		UpdateState(purchasable ? States.Normal : States.Disabled);
		
		// Price visibility and labels change only when updateCurrency is set. Otherwise they keep
		// their previous state.
		if(updateCurrency)
		{
			cachedTransforms["GemPrice"].gameObject.SetActive(purchasable && item.SelectedCurrency == Currency.Types.Gems);
			cachedTransforms["PearlPrice"].gameObject.SetActive(purchasable && item.SelectedCurrency == Currency.Types.Pearls);
			
			if(purchasable)
			{
				gemsLabel.text = item.SelectedAmount.ToString();
				pearlsLabel.text = item.SelectedAmount.ToString();
			}
		}
	}

	public void HandleRequest()
	{
		if(IsActive && item != null)
		{
			switch(source)
			{
			case Sources.Store:
                
                // A VIP-only item without a subscription only sets the inventory's start tab to
                // the subscription tab and returns without sending.
                if (item.CurrentStage.InformationData.VIPRequired && !Manager<SubscriptionManager>.Instance.IsSubscribed)
                {
                    Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
                    return;
                }

                // Gems use the processed catalogue gem price. Any other currency uses the
                // processed store pearl price.
                int amount = item.SelectedCurrency == Currency.Types.Gems ? item.CurrentStage.StoreData.ProcessedCatalogueGemPrice :
                                                                            item.CurrentStage.StoreData.ProcessedStorePearlPrice;

                // Only checks that the player could afford the amount. No transaction happens here
                // before SendGift.
                if (Manager<DataManager>.Instance.PlayerData.Currency.CanHandleTransaction(item.SelectedCurrency, amount))
                {
                    Manager<FacebookManager>.Instance.SendGift(item, source);
                }
				break;
			case Sources.Inventory:
				// Inventory gifts are sent with no VIP or currency check.
				Manager<FacebookManager>.Instance.SendGift(item, source);
				break;
			}
		}
	}

	#endregion
}
