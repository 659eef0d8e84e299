// Stand-in for GoogleProductTemplate (Stan's Assets Android Native plug-in, as the game extended it): the store details of one product.
using System.Text.RegularExpressions;

public class GoogleProductTemplate {
	public string SKU { get; private set; }

	/// <summary>
	/// The localized price text, e.g. "$0.99".
	/// </summary>
	public string price { get; private set; }

	public string priceCurrencyCode { get; private set; }

	public string CurrencySymbol { get; private set; }

	public decimal ParsedPrice { get; private set; }

	/// <summary>
	/// Splits the price text into the leading symbol and the number, so "$0.99" gives "$" and 0.99.
	/// </summary>
	public void Init() {
		Match match = Regex.Match(price ?? string.Empty, @"([^0-9]*)([0-9\.]*)");
		CurrencySymbol = match.Groups[1].Value;
		decimal parsed;
		ParsedPrice = decimal.TryParse(match.Groups[2].Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out parsed) ? parsed : 0m;
	}
}
