// Stand-in for BillingResult (Stan's Assets Android Native plug-in): the answer of a Google Play billing request.
public class BillingResult {
	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	/// <summary>
	/// The Play billing response code: 0 is OK, 1 user cancelled, 7 already owned, 8 not owned.
	/// </summary>
	public int response { get; private set; }

	public string message { get; private set; }

	public GooglePurchaseTemplate purchase { get; private set; }

	public bool isSuccess {
		get { return response == 0; }
	}
}
