using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Catalogue object badge.
/// </summary>
public class CatalogueObjectBadge : UIObject
{
	/// <summary>
	/// Initializers for catalogue object badge.
	/// </summary>
	protected CatalogueBadge.ContentTypes contentType;
	protected Currency.Types currencyType;
	protected int amount;
	
	/// <summary>
	/// Initializers for catalogue badge.
	/// </summary>
	protected CatalogueBadge badge;

	/// <summary>
	/// Initializers for currency objects.
	/// </summary>
	protected Dictionary<string, CurrencyCatalogueObject> currencyObjects = new Dictionary<string, CurrencyCatalogueObject>();
	
	/// <summary>
	/// Initializers for labels.
	/// </summary>
	protected Dictionary<string, UILabel> cachedLabels = new Dictionary<string, UILabel>();

	/// <summary>
	/// Unique getter for content type variable.
	/// </summary>
	public CatalogueBadge.ContentTypes ContentType { get { return contentType; } }

	/// <summary>
	/// Unique getter for currency type variable.
	/// </summary>
	public Currency.Types CurrencyType { get { return currencyType; } }

	/// <summary>
	/// Unique getter for amount variable.
	/// </summary>
	public int Amount { get { return amount; } }

	/// <summary>
	/// Initializer for the catalogue box.
	/// </summary>
	public void Initialize(CatalogueBadge badge)
	{
		// The parent must be set before InitializeBase, because subclasses may use it during
		// setup.
		this.badge = badge;
		InitializeBase();
	}

	/// <summary>
	/// Updators for currency objects.
	/// </summary>
	protected void UpdateCurrencyObjects(int subAmount = 0)
	{
		// Enable the neccessary currency objects
		foreach(KeyValuePair<string, CurrencyCatalogueObject> currencyObject in currencyObjects)
		{
			// Every currency object receives the same type and amount; each one decides on its own
			// whether it shows.
			currencyObject.Value.UpdateObject(contentType, currencyType, amount);
			// The default of 0 means no secondary amount; converters pass their cost here.
			currencyObject.Value.UpdateSubContent(subAmount);
		}
	}
	
	/// <summary>
	/// Resets the badge; the base badge holds nothing to reset, subclasses clear their content.
	/// </summary>
	public virtual void Reset()
	{
	}

	/// <summary>
	/// Clears currency objects.
	/// </summary>
	protected void ClearCurrencyObjects()
	{
		// Disable the neccessary currency objects
		foreach(KeyValuePair<string, CurrencyCatalogueObject> currencyObject in currencyObjects)
		{
			currencyObject.Value.Disable();
		}
	}
}
