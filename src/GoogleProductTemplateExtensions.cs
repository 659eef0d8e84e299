using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// The game's reading of a Google Play product's price text, as SA_AmazonItem does for Amazon.
/// </summary>
public static class GoogleProductTemplateExtensions
{
	/// <summary>
	/// Splits the price text into the leading symbol and the number, so "$0.99" gives "$" and
	/// 0.99; digits that do not parse leave the price at 0.
	/// </summary>
	public static void Init(this GoogleProductTemplate product)
	{
		Match match = Regex.Match(product.price ?? string.Empty, @"([^0-9]*)([0-9\.]*)");
		decimal parsedPrice;

		product.CurrencySymbol = match.Groups[1].Value;
		product.ParsedPrice = decimal.TryParse(match.Groups[2].Value, NumberStyles.Number, CultureInfo.InvariantCulture, out parsedPrice) ? parsedPrice : 0m;
	}
}
