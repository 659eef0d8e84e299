// Stand-in for GoogleProductTemplate (Stan's Assets Android Native plug-in, with the two price fields the game added): the store details of one product.
public class GoogleProductTemplate {
	public string SKU { get; private set; }

	/// <summary>
	/// The localized price text, e.g. "$0.99".
	/// </summary>
	public string price { get; private set; }

	public string priceCurrencyCode { get; private set; }

	/// <summary>
	/// Filled by the game from the price text (GoogleProductTemplateExtensions.Init).
	/// </summary>
	public string CurrencySymbol { get; set; }

	public decimal ParsedPrice { get; set; }
}
