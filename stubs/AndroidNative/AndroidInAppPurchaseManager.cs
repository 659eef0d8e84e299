// Stand-in for AndroidInAppPurchaseManager (Stan's Assets Android Native plug-in): Google Play billing with nothing paid.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	#region Response codes
	const int RESULT_OK = 0;
	const int RESULT_USER_CANCELED = 1;
	const int RESULT_ITEM_UNAVAILABLE = 4;
	const int RESULT_ITEM_NOT_OWNED = 8;
	#endregion

	#region Events
	public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
	public static Action<BillingResult> ActionProductPurchased = delegate { };
	public static Action<BillingResult> ActionProductConsumed = delegate { };
	#endregion

	readonly List<string> productIds = new List<string>();
	readonly AndroidInventory _inventory = new AndroidInventory();

	public AndroidInventory inventory {
		get { return _inventory; }
	}

	public void addProduct(string sku) {
		productIds.Add(sku);
	}

	public void loadStore() {
		ActionBillingSetupFinished(new BillingResult(RESULT_OK, "Setup successful."));
	}

	/// <summary>
	/// The stand-in store knows no localized details, so the inventory stays without products.
	/// </summary>
	public void retrieveProducDetails() {
		ActionRetrieveProducsFinished(new BillingResult(RESULT_OK, "Inventory refresh done."));
	}

	/// <summary>
	/// Nothing is paid here: the store closes as cancelled by the user. A SKU never added with
	/// addProduct is unknown to the store.
	/// </summary>
	public void purchase(string SKU, string developerPayload) {
		bool known = productIds.Contains(SKU);
		ActionProductPurchased(new BillingResult(known ? RESULT_USER_CANCELED : RESULT_ITEM_UNAVAILABLE, known ? "User canceled." : "Item unavailable.", new GooglePurchaseTemplate(SKU, developerPayload, GooglePurchaseState.CANCELED)));
	}

	/// <summary>
	/// Nothing was bought, so nothing can be consumed.
	/// </summary>
	public void consume(string SKU) {
		ActionProductConsumed(new BillingResult(RESULT_ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate(SKU, string.Empty, GooglePurchaseState.CANCELED)));
	}
}
