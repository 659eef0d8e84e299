// Stand-in for AmazonItem (Amazon in-app purchasing plug-in): the store details of one product.
public class AmazonItem {
	public string description { get; private set; }

	public string type { get; private set; }

	public string price { get; private set; }

	public string sku { get; private set; }

	public string smallIconUrl { get; private set; }

	public string title { get; private set; }
}
