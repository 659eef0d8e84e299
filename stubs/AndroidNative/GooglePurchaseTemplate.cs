// Stand-in for GooglePurchaseTemplate (Stan's Assets Android Native plug-in): one Google Play purchase.
public class GooglePurchaseTemplate {
	public GooglePurchaseTemplate(string SKU, string developerPayload, GooglePurchaseState state) {
		this.SKU = SKU;
		this.developerPayload = developerPayload;
		this.state = state;
		originalJson = string.Format("{{\"productId\":\"{0}\",\"purchaseState\":{1},\"developerPayload\":\"{2}\"}}", SKU, (int)state, developerPayload);
	}

	public string SKU { get; private set; }

	public string developerPayload { get; private set; }

	public GooglePurchaseState state { get; private set; }

	public string originalJson { get; private set; }

	/// <summary>
	/// The store's receipt token and signature; the stand-in store makes no purchase, so none.
	/// </summary>
	public string token { get; private set; }

	public string signature { get; private set; }
}
