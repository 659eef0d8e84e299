using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Catalogue badge.
/// </summary>
public class CatalogueBadge : ScrollViewObject<CatalogueBadge>
{
	/// <summary>
	/// Each member name must match a child under "Content" in the badge prefab, because
	/// InitializeBase finds the children by this name.
	/// </summary>
	public enum ContentTypes
	{
		Currency,
		Item,
		StoreFront
	}
	
	/// <summary>
	/// Initializers for catalogue box.
	/// </summary>
	private ContentTypes contentType;
	
	/// <summary>
	/// The badges.
	/// </summary>
	private Dictionary<ContentTypes, CatalogueObjectBadge> badges = new Dictionary<ContentTypes, CatalogueObjectBadge>();

	/// <summary>
	/// Unique getter for catalogue currency badge.
	/// </summary>
	public CatalogueCurrencyBadge CurrencyBadge { get { return badges[ContentTypes.Currency] as CatalogueCurrencyBadge; } }

	/// <summary>
	/// Unique getter for catalogue item badge.
	/// </summary>
	public CatalogueItemBadge ItemBadge { get { return badges[ContentTypes.Item] as CatalogueItemBadge; } }

	/// <summary>
	/// Unique getter for current catalogue object badge.
	/// </summary>
	public CatalogueObjectBadge Current { get { return badges[contentType]; } }

	/// <summary>
	/// Unique getter for catalogue store front badge.
	/// </summary>
	public CatalogueStoreFrontBadge StoreFrontBadge { get { return badges[ContentTypes.StoreFront] as CatalogueStoreFrontBadge; } }

	/// <summary>
	/// Base initializer for catalogue badge.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase ();

		// One child badge is created per enum value, so adding a content type needs a matching
		// "Content/<Name>" child, or GetComponent fails.
		foreach (ContentTypes contentType in Enum.GetValues(typeof(ContentTypes)))
		{
			badges.Add(contentType, CachedTransform.FindChild("Content/" + contentType.ToString()).GetComponent<CatalogueObjectBadge>());
			// Each child is initialized with this parent so it can reach the shared badge later,
			// for example in outfit selection.
			badges[contentType].Initialize(this);
		}
	}

	/// <summary>
	/// Updators for catalogue badge.
	/// </summary>
	private void UpdateBadge(ContentTypes contentType)
	{
		// The current type is stored before the loop, so Current returns the badge that is being
		// enabled.
		this.contentType = contentType;

		// Update badges
		foreach (CatalogueObjectBadge catalogueObjectBadge in badges.Values)
		{
			// Matching uses the ContentType that each child sets in its own InitializeBase, not
			// the dictionary key.
			if (catalogueObjectBadge.ContentType == contentType)
			{
				catalogueObjectBadge.Enable();
			}
			else
			{
				catalogueObjectBadge.Disable();
			}
		}
	}

	/// <summary>
	/// Updators for in app purchases.
	/// </summary>
	public void UpdateBadge(InAppPurchase inAppPurchase, bool subscriptionPurchase = false)
	{		
		// Config values
		UpdateBadge(CatalogueBadge.ContentTypes.Currency);
		// The Currency child is switched on first, then filled with the purchase.
		CurrencyBadge.UpdateBadge(inAppPurchase, subscriptionPurchase);
	}
	
	/// <summary>
	/// Updators for in app purchases.
	/// </summary>
	public void UpdateBadge(CurrencyConverter converter)
	{		
		// Config values
		UpdateBadge(CatalogueBadge.ContentTypes.Currency);
		// A converter shares the Currency child with in-app purchases, since both show gems or
		// pearls.
		CurrencyBadge.UpdateBadge(converter);
	}

	/// <summary>
	/// Updators for items.
	/// </summary>
	public void UpdateBadge(Item item)
	{
		// Config values
		UpdateBadge(ContentTypes.Item);
		ItemBadge.UpdateBadge(item);
	}

	/// <summary>
	/// Updators for items.
	/// </summary>
	public void UpdateBadge(Item item, Currency.Types currencyType, int amount)
	{
		// Config values
		UpdateBadge(ContentTypes.Item);
		// This overload carries an explicit price, so the card shows buy state and level locks
		// instead of the use button.
		ItemBadge.UpdateBadge(item, currencyType, amount);
	}

	/// <summary>
	/// Updators for store front sets.
	/// </summary>
	public void UpdateBadge(CatalogueStoreFrontSet catalogueStoreFrontSet)
	{
		// Config values
		UpdateBadge(CatalogueBadge.ContentTypes.StoreFront);
		StoreFrontBadge.UpdateBadge(catalogueStoreFrontSet);
	}
}
