using System;
using UnityEngine;

/// <summary>
/// A subscription product: monthly or for life, the pearls it gives, and its price tier next to
/// the tier it is compared with (the crossed-out price).
/// </summary>
[Serializable]
public class Subscription
{
    public enum SubscriptionTypes
    {
        Monthly,
        LifeTime
    }

    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private string title = string.Empty;
    [SerializeField]
    private SubscriptionTypes subscriptionType;
    /// <summary>
    /// The length in months.
    /// </summary>
    [SerializeField]
    private int length = 1;
    [SerializeField]
    private int pearlReward;
    [SerializeField]
    private int currentTierIndex = 5;
    [SerializeField]
    private int previousTierIndex = 10;

    public string ID
    {
        get { return id; }
    }

    public string Title
    {
        get { return title; }
    }

    public SubscriptionTypes SubscriptionType
    {
        get { return subscriptionType; }
    }

    public int Length
    {
        get { return length; }
    }

    public int PearlReward
    {
        get { return pearlReward; }
    }

    public int PreviousTierIndex
    {
        get { return previousTierIndex; }
    }

    /// <summary>
    /// The price of the tier as the store's tiers go: tier n costs n - 1 and 99 cents.
    /// </summary>
    public string CurrentTierPrice
    {
        get { return string.Format("{0}.99", currentTierIndex - 1); }
    }

    private static float TierPrice(int tierIndex)
    {
        return tierIndex - 0.01f;
    }

    /// <summary>
    /// The store's price of this subscription.
    /// </summary>
    public string CurrentPriceFormatted
    {
        get
        {
            InAppPurchase purchase = FindPurchase(id.ToLower());
            return purchase != null ? purchase.Price : CurrentTierPrice;
        }
    }

    /// <summary>
    /// The store's price of the compared tier.
    /// </summary>
    public string PreviousPriceFormatted
    {
        get
        {
            InAppPurchase purchase = FindPurchase(string.Format("starter_pack_tier{0}", previousTierIndex));
            return purchase != null ? purchase.Price : string.Format("{0}.99", previousTierIndex - 1);
        }
    }

    /// <summary>
    /// How much cheaper this subscription's tier is than the compared tier, e.g. "50%".
    /// </summary>
    public string DiscountPercentageFormatted
    {
        get { return Mathf.RoundToInt((1f - TierPrice(currentTierIndex) / TierPrice(previousTierIndex)) * 100f) + "%"; }
    }

    /// <summary>
    /// Buys the subscription through the store.
    /// </summary>
    public void Purchase()
    {
        InAppPurchase purchase = FindPurchase(id.ToLower());
        if (purchase != null)
        {
            // The store hands this back with the purchase (its payload) to name what was bought.
            purchase.RewardId = id;
            Manager<InAppPurchaseManager>.Instance.HandlePurchase(purchase.ProductId);
        }
    }

    /// <summary>
    /// The store product whose ID ends in the given name.
    /// </summary>
    private static InAppPurchase FindPurchase(string name)
    {
        foreach (InAppPurchase purchase in Manager<InAppPurchaseManager>.Instance.InAppPurchases.Values)
        {
            if (purchase.ProductId.EndsWith("." + name))
                return purchase;
        }
        return null;
    }
}
