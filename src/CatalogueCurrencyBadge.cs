/*
 * Shows a currency offer inside a catalogue badge, filled either from an in-app purchase or from a
 * currency converter, and sends the buy button to the matching action. InitializeBase caches the
 * child transforms, price label, currency objects, icon mesh filters and buy button parts, so it
 * must run before either UpdateBadge overload. Each overload stores its source object, sets the
 * inherited currencyType and amount, and ends with UpdateCurrencyObjects. For in-app purchases a
 * coroutine refreshes the buy button while the component stays enabled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Catalogue currency badge.
/// </summary>
public class CatalogueCurrencyBadge : CatalogueObjectBadge
{
	/// <summary>
	/// Initializers for item store object.
	/// </summary>
	private InAppPurchase inAppPurchase;
	/// <summary>
	/// When true the badge shows the subscriber reward, and HandleInAppPurchase sends players
	/// without a subscription to the subscription tab instead of buying.
	/// </summary>
	private bool subscriptionPurchase;
	
	/// <summary>
	/// Initializers for currency converter.
	/// </summary>
	private CurrencyConverter currencyConverter;
	
	/// <summary>
	/// Mesh filter for gems and pearls.
	/// </summary>
	private MeshFilter cachedGemsMeshFilter;
	private MeshFilter cachedPearlsMeshFilter;
	
	/// <summary>
	/// Buy button.
	/// </summary>
	private LocalizedObject buyLocalizedObject;
	private UILabel buyLabel;
	private Button buyButton;
	
	/// <summary>
	/// Base initializer for catalogue currency badge.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();
		// Set so that CatalogueBadge can match this child by ContentType when it enables one child
		// badge and disables the others.
		contentType = CatalogueBadge.ContentTypes.Currency;
		
		// Config components
		cachedTransforms.Add("VIP", CachedTransform.FindChild("VIP"));
		cachedTransforms.Add("Ad", CachedTransform.FindChild("Ad"));
		cachedLabels.Add("Price", CachedTransform.FindChild("Price").GetComponent<UILabel>());
		currencyObjects.Add("Gems", CachedTransform.FindChild("Gems").GetComponent<CurrencyCatalogueObject>());
		currencyObjects.Add("Pearls", CachedTransform.FindChild("Pearls").GetComponent<CurrencyCatalogueObject>());
		
		// Config mesh filters
		cachedGemsMeshFilter = CachedTransform.FindChild("Gems/Icon").GetComponent<MeshFilter>();
		cachedPearlsMeshFilter = CachedTransform.FindChild("Pearls/Icon").GetComponent<MeshFilter>(); 
		
		// Config buy button
		buyLocalizedObject = CachedTransform.FindChild("BuyButton/Title").GetComponent<LocalizedObject>();
		buyLabel = CachedTransform.FindChild("BuyButton/Title").GetComponent<UILabel>();
		buyButton = CachedTransform.FindChild("BuyButton").GetComponent<Button>();
	}
	
	/// <summary>
	/// Updators for default currency values.
	/// </summary>
	public void UpdateBadge(CurrencyConverter currencyConverter)
	{		
		// Config values
		this.currencyConverter = currencyConverter;
		// The converter's target type and amount become the shown reward, while FromAmount is
		// passed on as the sub-amount for each currency object.
		currencyType = currencyConverter.ToType;
		amount = currencyConverter.ToAmount;
		
		// Config mesh
		cachedPearlsMeshFilter.sharedMesh = currencyConverter.CatalogueMesh;
		// Both icons get the same mesh, so whichever currency object is visible shows the
		// converter's icon.
		cachedGemsMeshFilter.sharedMesh = currencyConverter.CatalogueMesh;
		
		SetActive(cachedTransforms["VIP"].gameObject, false);
		cachedLabels["Price"].text = string.Empty;

		UpdateCurrencyObjects(currencyConverter.FromAmount);
	}
	
	/// <summary>
	/// Updators for in app purchases.
	/// </summary>
	public void UpdateBadge(InAppPurchase inAppPurchase, bool subscriptionPurchase = false)
	{		
		// Config values
		this.inAppPurchase = inAppPurchase;
		this.subscriptionPurchase = subscriptionPurchase;
		currencyType = HandleData.StringToEnum<Currency.Types>(Currency.Types.Gems, inAppPurchase.ProductType.ToString());
		// Example: with subscriptionPurchase true the badge shows SubscribedRewardAmount rather
		// than RewardedAmount.
		amount = subscriptionPurchase ? inAppPurchase.SubscribedRewardAmount : inAppPurchase.RewardedAmount;
		
		if (inAppPurchase.IsPurchasable)
		{
			// Store purchases read as buy and others as watch; while the offer is not purchasable
			// the label is left to UpdateTimer, which writes the time left.
			buyLocalizedObject.UpdateLabel(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Store ? "BUY_BUTTON" : "WATCH_BUTTON");
		}

		// Started by name so that it polls the stored inAppPurchase; it keeps running while the
		// component is enabled.
		StartCoroutine("UpdateTimer");
		buyButton.UpdateState(inAppPurchase.IsPurchasable ? Button.States.Active : Button.States.Inactive);
		
		// Config components
		SetActive(cachedTransforms["VIP"].gameObject, subscriptionPurchase);

		// Config mesh
		cachedPearlsMeshFilter.sharedMesh = Manager<InAppPurchaseManager>.Instance.CurrencyPurchases[inAppPurchase.ProductId].CatalogueMesh;
		// The icon comes from the manager's CurrencyPurchases entry for this ProductId, so the
		// product must be present there.
		cachedGemsMeshFilter.sharedMesh = Manager<InAppPurchaseManager>.Instance.CurrencyPurchases[inAppPurchase.ProductId].CatalogueMesh;

		// Ad offers show no price text and show the Ad marker instead.
		cachedLabels["Price"].text = inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Store ? inAppPurchase.Price : string.Empty;
		cachedTransforms["Ad"].gameObject.SetActive(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Ad);

		UpdateCurrencyObjects();
	}

	/// <summary>
	/// Update the timer.
	/// </summary>
	private IEnumerator UpdateTimer()
	{
		while(enabled)
		{
			// Polled every half second so the button flips between a countdown and an active buy
			// or watch label as availability changes.
			if (!inAppPurchase.IsPurchasable)
			{
				buyLabel.text = inAppPurchase.TimeLeftFormatted;
				buyButton.UpdateState(Button.States.Inactive);
			}
			else
			{
				buyLocalizedObject.UpdateLabel(inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Store ? "BUY_BUTTON" : "WATCH_BUTTON");
				buyButton.UpdateState(Button.States.Active);
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Handles the in app purchase via the badge.
	/// </summary>
	public void HandleInAppPurchase()
	{
		if (inAppPurchase != null)
		{			
			// Clicks on an offer that is not yet purchasable are ignored.
			if (!inAppPurchase.IsPurchasable)
			{
				return;
			}

			if (subscriptionPurchase && !Manager<SubscriptionManager>.Instance.IsSubscribed)
			{
				// A non-subscriber clicking a subscription offer is not charged; only the
				// inventory popup's start tab is set to the subscription tab.
				Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
			}
			else
			{
				Manager<InAppPurchaseManager>.Instance.HandlePurchase(inAppPurchase.ProductId);
			}
		}
		else if (currencyConverter != null)
		{
			// Reached only while inAppPurchase is null; neither UpdateBadge overload clears the
			// other overload's source field.
			currencyConverter.Convert();
		}
	}
}
