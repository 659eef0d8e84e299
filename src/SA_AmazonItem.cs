/*
 * Wraps an AmazonItem by copying its fields at construction and splitting its price text into a
 * leading currency symbol and a decimal amount, all exposed afterwards as read-only properties.
 */
using UnityEngine;

public class SA_AmazonItem  {
	
	
	private string _description;
	private string _type;
	private string _price;
	private string _sku;
	private string _smallIconUrl;
	private string _title;

	private string _currencySymbol;
	private decimal _parsedPrice;


	public SA_AmazonItem(AmazonItem item) {
		_description = item.description;
		_type = item.type;
		_price = item.price;
		_sku = item.sku;
		_smallIconUrl = item.smallIconUrl;
		_title = item.title;

		// Group 1 takes the non-digit prefix and group 2 the digits and dots after it, so "$1.99"
		// gives "$" and "1.99".
		string regexPattern = @"([^0-9]*)([0-9\.]*)";
		var regex = new System.Text.RegularExpressions.Regex(regexPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		var match = regex.Match(_price);
		if(match.Success) {
			// Group 0 is the whole match and falls through the switch; for "5.00", group 1 is
			// empty, TryParse fails and the symbol becomes that empty string.
			for(int i = 0; i < match.Groups.Count; i++) {
				var value = match.Groups[i].Value;
				switch (i) {
					case 1 :
						decimal parsedValue;
						if(decimal.TryParse(value, out parsedValue)) {
							_parsedPrice = parsedValue;
							_currencySymbol = string.Empty;
						} else {
							_currencySymbol = value;
						}
						break;

					case 2 :
						// If the amount does not parse, as with an empty group 2, ParsedPrice
						// keeps its default of 0.
						if(decimal.TryParse(value, out parsedValue)) {
							_parsedPrice = parsedValue;
						}

						break;

			
				}
			}
		}

	
	
	}




	public string Description {
		get {
			return _description;
		}
	}

	public string Type {
		get {
			return _type;
		}
	}

	public string Price {
		get {
			return _price;
		}
	}

	public string Sku {
		get {
			return _sku;
		}
	}
	
	public string SmallIconUrl {
		get {
			return _smallIconUrl;
		}
	}

	public string Title {
		get {
			return _title;
		}
	}


	public string CurrencySymbol {
		get {
			return _currencySymbol;
		}
	}


	public decimal ParsedPrice {
		get {
			return _parsedPrice;
		}
	}

}
