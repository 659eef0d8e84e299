using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A starter pack: a reward offered for a limited time once the player reaches its level, bought
/// in the store at a price tier (shown next to a higher tier) or given for watching an ad.
/// </summary>
[Serializable]
public class StarterPack
{
    public enum PackTypes
    {
        Store,
        Ad
    }

    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private PackTypes packType;
    [SerializeField]
    private string title = string.Empty;
    [SerializeField]
    private string description = string.Empty;
    [SerializeField]
    private int levelRequired = 1;
    /// <summary>
    /// How long the offer runs, in seconds.
    /// </summary>
    [SerializeField]
    private int duration = 86400;
    [SerializeField]
    private int currentTierIndex = 5;
    [SerializeField]
    private int previousTierIndex = 10;
    [SerializeField]
    private Reward reward = new Reward();

    private bool purchased;
    private bool ignored;
    private bool expired;
    private TimeEvent timeEvent;

    public string ID
    {
        get { return id; }
    }

    public PackTypes PackType
    {
        get { return packType; }
    }

    public int Duration
    {
        get { return duration; }
    }

    public int CurrentTierIndex
    {
        get { return currentTierIndex; }
    }

    public int PreviousTierIndex
    {
        get { return previousTierIndex; }
    }

    public Reward Reward
    {
        get { return reward; }
    }

    /// <summary>
    /// The running offer; null while the pack is not offered.
    /// </summary>
    public TimeEvent TimeEvent
    {
        get { return timeEvent; }
        set { timeEvent = value; }
    }

    /// <summary>
    /// The pack can be offered: the player has its level, and has neither bought it nor turned the
    /// ad pack down, and its offer's time has not run out.
    /// </summary>
    public bool IsAvailable
    {
        get { return !purchased && !ignored && !expired && Manager<LevelManager>.Instance.Level >= levelRequired; }
    }

    /// <summary>
    /// The offer runs and the pack is not bought yet.
    /// </summary>
    public bool IsActive
    {
        get { return timeEvent != null && !purchased; }
    }

    /// <summary>
    /// Offered but not shown yet: its offer's timer starts when the pack's popup first opens.
    /// </summary>
    public bool IsNewStarterPack
    {
        get { return timeEvent != null && !timeEvent.IsActive; }
    }

    public string LocalizedTitle
    {
        get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("StarterPacks", "Titles", id, title).ProcessStarterPack(this); }
    }

    public string LocalizedDescription
    {
        get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("StarterPacks", "Descriptions", id, description).ProcessStarterPack(this); }
    }

    /// <summary>
    /// The store product of the pack's price tier.
    /// </summary>
    public InAppPurchase CurrentPurchase
    {
        get { return FindTier(currentTierIndex); }
    }

    /// <summary>
    /// The store product of the higher tier the price is compared with.
    /// </summary>
    public InAppPurchase PreviousPurchase
    {
        get { return FindTier(previousTierIndex); }
    }

    /// <summary>
    /// Buys the pack through the store (for an ad pack: by watching the ad).
    /// </summary>
    public void Purchase()
    {
        InAppPurchase purchase = CurrentPurchase;
        if (purchase != null)
        {
            // The store hands this back with the purchase (its payload) to name what was bought.
            purchase.RewardId = id;
            Manager<InAppPurchaseManager>.Instance.HandlePurchase(purchase.ProductId);
        }
    }

    /// <summary>
    /// The purchase went through: the reward is given and the offer ends. A purchase the store
    /// reports again (a restore) pays once.
    /// </summary>
    public void HandlePurchase()
    {
        if (purchased)
            return;
        purchased = true;
        reward.HandleReward(false);
        Manager<StarterPackManager>.Instance.DeactivateStarterPack(id);
    }

    /// <summary>
    /// The player turned the ad pack down: it is not offered again.
    /// </summary>
    public void HandleAdPackIgnored()
    {
        ignored = true;
        Manager<StarterPackManager>.Instance.DeactivateStarterPack(id);
    }

    /// <summary>
    /// The offer's time ran out: it is not offered again.
    /// </summary>
    public void HandleExpired()
    {
        expired = true;
    }

    public void ShowHelperAd()
    {
        Manager<InAppPurchaseManager>.Instance.ShowHelperAd(InAppPurchase.ProductTypes.Pack);
    }

    private static InAppPurchase FindTier(int tierIndex)
    {
        string name = string.Format(".starter_pack_tier{0}", tierIndex);
        foreach (InAppPurchase purchase in Manager<InAppPurchaseManager>.Instance.InAppPurchases.Values)
        {
            if (purchase.ProductId.EndsWith(name))
                return purchase;
        }
        return null;
    }

    #region Data
    public void SetData(Hashtable data)
    {
        purchased = HandleData.StringToBool(false, data.Get("Purchased"));
        ignored = HandleData.StringToBool(false, data.Get("Ignored"));
        expired = HandleData.StringToBool(false, data.Get("Expired"));
    }

    /// <summary>
    /// Null while there is nothing to remember (not bought, not turned down, not run out).
    /// </summary>
    public Hashtable GetData()
    {
        if (!purchased && !ignored && !expired)
            return null;

        Hashtable data = new Hashtable();
        data.Set("ID", id);
        data.SetIf("Purchased", purchased, purchased);
        data.SetIf("Ignored", ignored, ignored);
        data.SetIf("Expired", expired, expired);
        return data;
    }
    #endregion
}
