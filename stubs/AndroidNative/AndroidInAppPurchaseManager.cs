// Stand-in for AndroidInAppPurchaseManager (Stan's Assets Android Native plug-in): Google Play billing with nothing paid; only a test's SetTestPurchase lets a purchase through.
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

	/// <summary>
	/// SKUs a test has paid for; each lets one purchase call succeed.
	/// </summary>
	static readonly List<string> testPurchases = new List<string>();

	readonly List<string> productIds = new List<string>();
	readonly Dictionary<string, GooglePurchaseTemplate> owned = new Dictionary<string, GooglePurchaseTemplate>();
	readonly AndroidInventory _inventory = new AndroidInventory();

	public AndroidInventory inventory {
		get { return _inventory; }
	}

	/// <summary>
	/// For tests only: the next purchase of this SKU is paid, as if the player had confirmed it in the store.
	/// </summary>
	public static void SetTestPurchase(string sku) {
		testPurchases.Add(sku);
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
	/// Nothing is paid here: the store closes as cancelled by the user, unless a test paid for this SKU.
	/// A SKU never added with addProduct is unknown to the store.
	/// </summary>
	public void purchase(string SKU, string developerPayload) {
		if (!productIds.Contains(SKU)) {
			ActionProductPurchased(new BillingResult(RESULT_ITEM_UNAVAILABLE, "Item unavailable.", new GooglePurchaseTemplate(SKU, developerPayload, GooglePurchaseState.CANCELED)));
			return;
		}
		if (!testPurchases.Remove(SKU)) {
			ActionProductPurchased(new BillingResult(RESULT_USER_CANCELED, "User canceled.", new GooglePurchaseTemplate(SKU, developerPayload, GooglePurchaseState.CANCELED)));
			return;
		}
		GooglePurchaseTemplate paid = new GooglePurchaseTemplate(SKU, developerPayload, GooglePurchaseState.PURCHASED);
		paid.token = "test-token-" + SKU;
		paid.signature = "test-signature";
		owned[SKU] = paid;
		ActionProductPurchased(new BillingResult(RESULT_OK, "Purchase successful.", paid));
	}

	/// <summary>
	/// Only an owned purchase can be consumed; anything else answers "item not owned".
	/// </summary>
	public void consume(string SKU) {
		GooglePurchaseTemplate paid;
		if (!owned.TryGetValue(SKU, out paid)) {
			ActionProductConsumed(new BillingResult(RESULT_ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate(SKU, string.Empty, GooglePurchaseState.CANCELED)));
			return;
		}
		owned.Remove(SKU);
		ActionProductConsumed(new BillingResult(RESULT_OK, "Consume successful.", paid));
	}
}
