/*
 * Builds the game's in-app purchase registry and drives each purchase from request to reward. At
 * initialization it turns the serialized gem and pearl packs, starter-pack tiers and subscriptions
 * into InAppPurchase entries and adds each one to the catalogue and outfit tabs. On Google Play
 * builds it also hands the store product ids to AndroidInAppPurchaseManager and loads the store.
 * HandlePurchase records the chosen item in currentPurchase and either grants it at once, routes
 * it through a rewarded ad, or starts the store flow that InitializePurchase and the billing
 * callbacks finish. Facebook Graph results arrive through PurchaseHandled and UpdatePrice. The
 * purchase count, the pending pack or subscription reward and the data of items that can't be
 * bought right now are kept in save data.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton manager: other code reaches it through Manager&lt;InAppPurchaseManager&gt;.Instance,
/// and its own persisted values go through the static saveData.
/// </summary>
public class InAppPurchaseManager : Manager<InAppPurchaseManager>
{
    public enum SteamDLCID
    {
        Platypus = 388780,
    }

    [SerializeField]
    private CurrencyPurchases gemPurchases = new CurrencyPurchases();
    [SerializeField]
    private CurrencyPurchases pearlPurchases = new CurrencyPurchases();
    [SerializeField]
    private CurrencyConverters gemConverters = new CurrencyConverters();
    [SerializeField]
    private CurrencyConverters pearlConverters = new CurrencyConverters();
    /// <summary>
    /// Keyed by the full prefixed, lower-cased product id. Only enabled currency packs are added,
    /// by AddCurrencyPurchase.
    /// </summary>
    private Dictionary<string, CurrencyPurchase> currencyPurchases = new Dictionary<string, CurrencyPurchase>();
    /// <summary>
    /// Keyed by the converter Id exactly as given, without lower-casing. Dictionary.Add throws if
    /// two enabled converters share an Id.
    /// </summary>
    private Dictionary<string, CurrencyConverter> currencyConverters = new Dictionary<string, CurrencyConverter>();

    /// <summary>
    /// The purchase in flight. It is set by HandlePurchase, ShowHelperAd and the billing callbacks,
    /// and cleared once the item is granted or cancelled. ProcessWatchReward, ShowNeutralAd and
    /// InitializePurchase read it.
    /// </summary>
    private InAppPurchase currentPurchase;
    /// <summary>
    /// Holds the same objects as inAppPurchases, in registration order. IdString, ShowHelperAd,
    /// GetProductIdsByPlatform and GetList rely on that order.
    /// </summary>
    private List<InAppPurchase> purchases = new List<InAppPurchase>();
    private Dictionary<string, InAppPurchase> inAppPurchases = new Dictionary<string, InAppPurchase>();

    /// <summary>
    /// Loaded from PlayerPrefs in Initialize, then replaced by the save-data value in SetData.
    /// </summary>
    private int inAppPurchaseCount;
    /// <summary>
    /// Only ActionRetrieveProducsFinished sets this, copying the success of product retrieval.
    /// Outside debug mode, store purchases are refused while it is false.
    /// </summary>
    private bool isReadyForPurchase;
    /// <summary>
    /// True only for Development builds. In that mode, Store-type purchases are granted without
    /// going to the store.
    /// </summary>
    private bool debugMode;

    /// <summary>
    /// Set once product retrieval has reported, whether it succeeded or not. Until then,
    /// InitializePurchase only asks for product data again.
    /// </summary>
    private bool requestedProducts;

    /// <summary>
    /// Saved before a pack or subscription is sent to Google Play, so the reward id can be put back
    /// when the consume callback arrives, even after a restart.
    /// </summary>
    private string lastPurchasedRewardID;
    private string lastPurchasedSKU;

    /// <summary>
    /// Reused by GetList, which clears and refills this same list on every save.
    /// </summary>
    private ArrayList iapList = new ArrayList();

    #region Properties
    public CurrencyPurchases GemPurchases
    {
        get { return gemPurchases; }
    }

    public CurrencyPurchases PearlPurchases
    {
        get { return pearlPurchases; }
    }

    public CurrencyConverters GemConverters
    {
        get { return gemConverters; }
    }

    public CurrencyConverters PearlConverters
    {
        get { return pearlConverters; }
    }

    /// <summary>
    /// The getter reads only the pearl list, while the setter passes the same value to Update on
    /// both the gem and the pearl lists.
    /// </summary>
    public int CurrencyPurchaseCount
    {
        get { return pearlPurchases.Purchases.Count; }
        set
        {
            gemPurchases.Purchases.Update(value);
            pearlPurchases.Purchases.Update(value);
        }
    }

    /// <summary>
    /// Same split as CurrencyPurchaseCount: the getter reads the pearl converters, and the setter
    /// updates both lists.
    /// </summary>
    public int CurrencyConverterCount
    {
        get { return pearlConverters.Converters.Count; }
        set
        {
            gemConverters.Converters.Update(value);
            pearlConverters.Converters.Update(value);
        }
    }

    public Dictionary<string, CurrencyPurchase> CurrencyPurchases
    {
        get { return currencyPurchases; }
    }

    public Dictionary<string, CurrencyConverter> CurrencyConverters
    {
        get { return currencyConverters; }
    }

    public InAppPurchase CurrentPurchase
    {
        get { return currentPurchase; }
    }

    public Dictionary<string, InAppPurchase> InAppPurchases
    {
        get { return inAppPurchases; }
    }

    public int InAppPurchaseCount
    {
        get { return inAppPurchaseCount; }
    }

    /// <summary>
    /// Maps each subscription's lower-cased ID to its title. If two IDs differ only in case,
    /// Dictionary.Add throws.
    /// </summary>
    public Dictionary<string, string> SubscriptionData
    {
        get
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            Manager<SubscriptionManager>.Instance.Subscriptions.HandleAction(s => data.Add(s.ID.ToLower(), s.Title));
            return data;
        }
    }

    /// <summary>
    /// Lists only enabled pearl packs, keyed by their lower-cased id and without the product
    /// prefix.
    /// </summary>
    public Dictionary<string, string> PearlsData
    {
        get
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            pearlPurchases.Purchases.HandleAction(p => p.Enabled, p => data.Add(p.Id.ToLower(), p.ProcessedTitle));
            return data;
        }
    }

    public Dictionary<string, string> GemsData
    {
        get
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            gemPurchases.Purchases.HandleAction(g => g.Enabled, g => data.Add(g.Id.ToLower(), g.ProcessedTitle));
            return data;
        }
    }

    /// <summary>
    /// Strips the fixed product prefix from each id and joins the rest with commas, in registration
    /// order. For example, prefixed ids ending in gems_1 and starter_pack_tier2 give
    /// "gems_1,starter_pack_tier2". The loop counts inAppPurchases but indexes purchases, which is
    /// sound because AddPurchase always adds to both.
    /// </summary>
    public string IdString
    {
        get
        {
            string[] strings = new string[inAppPurchases.Count];
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = purchases[i].ProductId.Substring("com.gartevia.castawayparadise.".Length);
            }
            return string.Join(",", strings);
        }
    }
    #endregion

    /// <summary>
    /// The order matters: every purchase must be registered before Android product ids are
    /// collected for the store.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        inAppPurchaseCount = PlayerPrefs.GetInt("InAppPurchase_Count", 0);
        if (BuildProfile.Instance.BuildVersion == BuildProfile.BuildType.Development)
            debugMode = true;
        AddPurchases();
        // Converters are registered only when pearls are active. Pearl packs are filtered inside
        // AddPurchases by the same flag.
        if (BuildProfile.Instance.PearlsActive)
            AddConverters();

        if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay)
        {
            // The handlers are attached before loadStore, so the billing-setup callback that
            // starts product retrieval already has a handler.
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += ActionBillingSetupFinished;
            AndroidInAppPurchaseManager.ActionProductConsumed += ActionProductConsumed;
            AndroidInAppPurchaseManager.ActionProductPurchased += ActionProductPurchased;
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += ActionRetrieveProducsFinished;

            // Takes only Store-type entries whose Platforms include Android. The Google suffix is
            // appended here, and the callbacks strip it off again to find the entry.
            foreach (var productId in GetProductIdsByPlatform(InAppPurchase.Platform.Android))
            {
                SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(productId + Constants.IAP_Google_Suffix);
            }

            SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
        }
        // Called on every platform, after any Google Play setup.
        GetProductData();
    }

    private void AddPurchases()
    {
        // Interleaves the two pack lists up to the longer one, pearl before gem at each index. For
        // example, 3 gem packs and 2 pearl packs with pearls active register P0, G0, P1, G1, G2.
        int purchaseCount = gemPurchases.Purchases.Count > pearlPurchases.Purchases.Count ? gemPurchases.Purchases.Count : pearlPurchases.Purchases.Count;
        for (int i = 0; i < purchaseCount; i++)
        {
            if (BuildProfile.Instance.PearlsActive && i < pearlPurchases.Purchases.Count)
                AddCurrencyPurchase(pearlPurchases.Purchases[i]);
            if (i < gemPurchases.Purchases.Count)
                AddCurrencyPurchase(gemPurchases.Purchases[i]);
        }

        // The template's {0} is filled with a tier index by AddTier.
        string tierId = "starter_pack_tier{0}";
        foreach (StarterPack starterPack in Manager<StarterPackManager>.Instance.StarterPacks)
        {
            // Registers both the current and the previous tier of each starter pack. AddTier skips
            // tiers already registered, so a tier shared by several packs appears once.
            AddTier(tierId, starterPack.CurrentTierIndex);
            AddTier(tierId, starterPack.PreviousTierIndex);
        }

        // Subscriptions add only their previous tier as a pack here. Their own product is
        // registered just below.
        foreach (Subscription s in Manager<SubscriptionManager>.Instance.Subscriptions)
        {
            AddTier(tierId, s.PreviousTierIndex);
        }

        // Each subscription is a Store-type Subscription product under its lower-cased ID, with
        // the current tier price as its debug price.
        Manager<SubscriptionManager>.Instance.Subscriptions.ForEach(s => AddPurchase(s.ID.ToLower(), InAppPurchase.ProductTypes.Subscription, InAppPurchase.PurchaseTypes.Store, s.CurrentTierPrice));
    }

    private void AddConverters()
    {
        // Uses the same interleaving as AddPurchases, pearl converters first. The PearlsActive
        // check is left to the caller.
        int converterCount = gemConverters.Converters.Count > pearlConverters.Converters.Count ? gemConverters.Converters.Count : pearlConverters.Converters.Count;
        for (int i = 0; i < converterCount; i++)
        {
            if (i < pearlConverters.Converters.Count)
                AddCurrencyConverter(pearlConverters.Converters[i]);
            if (i < gemConverters.Converters.Count)
                AddCurrencyConverter(gemConverters.Converters[i]);
        }
    }

    /// <summary>
    /// Null and disabled packs are skipped. An enabled pack goes into the general registry with its
    /// reward, subscription reward and duration, and into currencyPurchases under the same full
    /// key.
    /// </summary>
    private void AddCurrencyPurchase(CurrencyPurchase currencyPurchase)
    {
        if (currencyPurchase != null && currencyPurchase.Enabled)
        {
            string currencyId = currencyPurchase.Id.ToLower();
            int subscribedAmount = currencyPurchase.SubscriptionReward;
            int duration = currencyPurchase.Duration;
            AddPurchase(currencyId, currencyPurchase.ProductType, currencyPurchase.PurchaseType, currencyPurchase.DebugPrice, currencyPurchase.Reward, null, subscribedRewardAmount: subscribedAmount, duration: duration);
            currencyPurchases.Add("com.gartevia.castawayparadise." + currencyId, currencyPurchase);
        }
    }

    /// <summary>
    /// Null and disabled converters are skipped. An enabled one is stored, then offered in both the
    /// catalogue and the outfit tab.
    /// </summary>
    private void AddCurrencyConverter(CurrencyConverter currencyConverter)
    {
        if (currencyConverter != null && currencyConverter.Enabled)
        {
            currencyConverters.Add(currencyConverter.Id, currencyConverter);
            ((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).AddCurrencyConverter(currencyConverter);
            ((OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab]).AddCurrencyConverter(currencyConverter);
        }

    }

    /// <summary>
    /// Tier index 3 gives the id "starter_pack_tier3" and the debug price "2.99", that is, the
    /// index minus one followed by ".99".
    /// </summary>
    private void AddTier(string tierId, int tierIndex)
    {
        tierId = string.Format(tierId, tierIndex);
        // This check is needed because AddPurchase uses Dictionary.Add, which throws on a key that
        // already exists.
        if (!inAppPurchases.ContainsKey("com.gartevia.castawayparadise." + tierId))
            AddPurchase(tierId, InAppPurchase.ProductTypes.Pack, InAppPurchase.PurchaseTypes.Store, string.Format("{0}.99", tierIndex - 1));
    }

    /// <summary>
    /// Prefixes the id and adds one entry to both the dictionary and the ordered list, then shows
    /// it in both tabs. If no platforms are passed, the params array is empty.
    /// </summary>
    private void AddPurchase(string productId, InAppPurchase.ProductTypes productType, InAppPurchase.PurchaseTypes purchaseType, string debugPrice, int rewardAmount = 0, string rewardId = null, bool consumable = true, bool requiresSubscription = false, int subscribedRewardAmount = 0, int duration = 0, params InAppPurchase.Platform[] platforms)
    {
        productId = "com.gartevia.castawayparadise." + productId;
        // Callers other than AddTier must not pass an id that is already registered.
        inAppPurchases.Add(productId, new InAppPurchase(productType, purchaseType, productId, debugPrice, rewardAmount, rewardId, consumable, requiresSubscription, subscribedRewardAmount, duration, platforms));
        purchases.Add(inAppPurchases[productId]);
        ((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).AddInAppPurchases(inAppPurchases[productId]);
        ((OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab]).AddInAppPurchases(inAppPurchases[productId]);
    }

    public void GetProductData()
    {
        if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay)
        {
        }
    }

    /// <summary>
    /// Expects the full prefixed id. Branches are checked in this order: in debug mode a store item
    /// is granted at once; an Ad item is granted directly in the editor or after a neutral ad on a
    /// device; anything else needs billing to be ready. It then shows a progress message and starts
    /// the connection check, leaving currentPurchase set for the rest of the flow.
    /// </summary>
    public void HandlePurchase(string id)
    {
        if (!inAppPurchases.ContainsKey(id))
            Debug.LogError("InAppPurchase with id '" + id + "' not found.");

        currentPurchase = inAppPurchases[id];
        // Reports the product type's enum name to analytics before any branch runs.
        Manager<AnalyticsManager>.Instance.IapPurchaseType(Enum.GetName(typeof(InAppPurchase.ProductTypes), currentPurchase.ProductType));
        if (debugMode && currentPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Store)
        {
            currentPurchase.HandlePurchase();
            currentPurchase = null;
        }
        else if (currentPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Ad)
        {
            if (Application.isEditor)
                ProcessWatchReward();
            else
                ShowNeutralAd();
        }
        else
        {
            if (isReadyForPurchase)
            {
                ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.HandlingPurchase);
                Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                StartCoroutine(Manager<ConnectionManager>.Instance.CanMakePurchase());
            }
            else
                Debug.LogError("Billing not supported!");
        }
    }

    public void ShowNeutralAd()
    {
        // The reward word is the lower-cased product type name. For a Pack with RewardedAmount 1,
        // the texts read "Get pack" and "Watch an offer and get 1 pack!".
        string reward = currentPurchase.ProductType.ToString().ToLower();
        Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, ProcessWatchReward, AdvertisementRewardType.Neutral, null, new object[] { "Get " + reward, string.Format("Watch an offer and get {0} {1}!", currentPurchase.RewardedAmount, reward) });
    }

    public void ShowHelperAd(InAppPurchase.ProductTypes productType)
    {
        // Does nothing unless the player's option for automatic ads is on.
        if (!Manager<DataManager>.Instance.Options.HandleAutomaticAds)
            return;
        // Picks the first Ad-type entry of the requested type that can be bought now, in
        // registration order. If none qualifies, no ad is shown.
        currentPurchase = purchases.Find(p => p.ProductType == productType && p.PurchaseType == InAppPurchase.PurchaseTypes.Ad && p.IsPurchasable);
        if (currentPurchase == null)
            return;
        string reward = currentPurchase.ProductType.ToString().ToLower();
        Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, ProcessWatchReward, AdvertisementRewardType.Helper, ShowHelperAdCancelled, new object[] { "Need help?", "Watch this message and get", string.Format("{0} {1}", currentPurchase.RewardedAmount, reward), "Get help now!" });
    }

    /// <summary>
    /// Used as the ad's cancel callback. Clearing currentPurchase means a later purchase won't
    /// reuse the abandoned one.
    /// </summary>
    public void ShowHelperAdCancelled()
    {
        currentPurchase = null;
    }

    /// <summary>
    /// Records the ad view before granting the reward, then clears the pending purchase.
    /// currentPurchase must be set when this runs.
    /// </summary>
    private void ProcessWatchReward()
    {
        currentPurchase.HandleAdWatched();
        currentPurchase.HandlePurchase();
        currentPurchase = null;
    }
    
    /// <summary>
    /// The result counts as failed if Error is non-empty or the decoded raw JSON contains
    /// "error_code". On failure, any pending purchase is failed and cleared.
    /// </summary>
    public void PurchaseHandled(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || Prime31.Json.decode(result.RawResult).ToHashtable().ContainsKey("error_code"))
        {//failed
            if (currentPurchase != null)
            {
                currentPurchase.HandleFailed();
                currentPurchase = null;
            }
        }
        else
        {//success
            // If nothing is pending, the item is looked up from the purchase id in the result. Its
            // RewardId is then set to that id in upper case.
            if (currentPurchase == null)
            {
                var rewardId = result.GetPurchaseId();
                currentPurchase = !string.IsNullOrEmpty(rewardId) ? inAppPurchases["com.gartevia.castawayparadise." + rewardId] : null;
                if (currentPurchase != null)
                    currentPurchase.RewardId = rewardId.ToUpper();
            }
            if (currentPurchase != null)
            {
                currentPurchase.HandlePurchase();
                currentPurchase = null;
            }
        }
    }
    
    /// <summary>
    /// Expects the raw JSON to hold "id", "currency" and "price". The id is prefixed to form the
    /// registry key.
    /// </summary>
    public void UpdatePrice(IGraphResult result)
    {
        var data = Prime31.Json.decode(result.RawResult) as Dictionary<string, object>;
        if (!string.IsNullOrEmpty(result.Error) || data.ContainsKey("error_code"))
            return;
        InAppPurchase purchase = inAppPurchases["com.gartevia.castawayparadise." + data["id"]];
        if (purchase != null)
            purchase.UpdatePrice(data["currency"].ToString(), data["price"].ToString());
    }

    /// <summary>
    /// Before products have been retrieved, this only calls GetProductData, and the purchase must
    /// be started again later. Afterwards it needs a pending purchase, or it shows the
    /// PurchaseFailed feedback message.
    /// </summary>
    public void InitializePurchase()
    {
        if (requestedProducts)
        {
            if (currentPurchase != null)
            {
                // For packs and subscriptions, the reward id and SKU are saved before the store
                // purchase starts, so ActionProductConsumed can restore the reward id later.
                if (currentPurchase.ProductType == InAppPurchase.ProductTypes.Pack || currentPurchase.ProductType == InAppPurchase.ProductTypes.Subscription)
                {
                    lastPurchasedRewardID = currentPurchase.RewardId;
                    lastPurchasedSKU = currentPurchase.ProductId;
                    HandleData.SaveGame();
                }
                // The reward id travels with the Google purchase request. ActionProductConsumed
                // reads developerPayload from the result.
                if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay)
                    SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(currentPurchase.ProductId + Constants.IAP_Google_Suffix, currentPurchase.RewardId);
            }
            else
            {
                ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
                Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            }

        }
        else
        {
            GetProductData();
        }
    }

    public void HandleCrashedPurchase()
    {

    }

    /// <summary>
    /// Links each retrieved Google product to its registry entry by removing the Google suffix from
    /// the SKU. SKUs with no matching entry are logged as errors.
    /// </summary>
    void ActionRetrieveProducsFinished(BillingResult billingResult)
    {
        Debug.Log("[ActionRetrieveProducsFinished]");
        if (billingResult.isSuccess)
        {
            foreach (GoogleProductTemplate item in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products)
            {
                InAppPurchase iap;
                // Replace removes every occurrence of the suffix, not only the one at the end.
                if (inAppPurchases.TryGetValue(item.SKU.Replace(Constants.IAP_Google_Suffix, string.Empty), out iap))
                    iap.GoogleProduct = item;
                else
                    Debug.LogError("IAP not containing " + item.SKU);
            }
        }
        // Set even when retrieval fails, so InitializePurchase stops asking for products again.
        // Readiness follows the result instead.
        requestedProducts = true;
        isReadyForPurchase = billingResult.isSuccess;
    }

    /// <summary>
    /// A successful purchase isn't granted here. For a PURCHASED state or a response of 7 the SKU
    /// is consumed and the method returns, and the reward is given in ActionProductConsumed. A
    /// canceled state fails the entry.
    /// </summary>
    void ActionProductPurchased(BillingResult billingResult)
    {
        if (billingResult.isSuccess)
        {
            string key = billingResult.purchase.SKU.Replace(Constants.IAP_Google_Suffix, string.Empty);
            InAppPurchase iap;
            if (inAppPurchases.TryGetValue(key, out iap))
            {
                currentPurchase = iap;
                if (billingResult.purchase.state == GooglePurchaseState.CANCELED)
                {
                    if (currentPurchase != null && inAppPurchases.ContainsKey(currentPurchase.ProductId))
                    {
                        inAppPurchases[currentPurchase.ProductId].HandleFailed();
                        Debug.Log("[ActionProductPurchased] Purchase failed");
                    }
                }
                else if (billingResult.response == 7 || billingResult.purchase.state == GooglePurchaseState.PURCHASED)
                {
                    SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(billingResult.purchase.SKU);
                    return;
                }
            }
            else // product id is not found
                Debug.LogError("[ActionProductPurchased] Failed to purchase cause the item " + key + " is not found...");
        }
        else if (currentPurchase != null && inAppPurchases.ContainsKey(currentPurchase.ProductId))
            inAppPurchases[currentPurchase.ProductId].HandleFailed();
        // Every path except the consume request ends with this log.
        Debug.Log("[ActionProductPurchased]" + billingResult.purchase.SKU + " > reward=" + billingResult.purchase.developerPayload + " > state=" + billingResult.purchase.state + " > json=" + billingResult.purchase.originalJson);
    }

    /// <summary>
    /// Grants the reward once consumption succeeds. A canceled state fails the entry instead, and
    /// an unknown SKU is only logged.
    /// </summary>
    void ActionProductConsumed(BillingResult billingResult)
    {
        Debug.Log("[ActionProductConsumed] " + billingResult.purchase.SKU + " > reward=" + billingResult.purchase.developerPayload + " > state=" + billingResult.purchase.state + " > json=" + billingResult.purchase.originalJson);
        if (billingResult.isSuccess)
        {
            string key = billingResult.purchase.SKU.Replace(Constants.IAP_Google_Suffix, string.Empty);
            InAppPurchase iap;
            if (inAppPurchases.TryGetValue(key, out iap))
            {
                currentPurchase = iap;
                if (billingResult.purchase.state == GooglePurchaseState.CANCELED)
                {
                    if (currentPurchase != null && inAppPurchases.ContainsKey(currentPurchase.ProductId))
                    {
                        inAppPurchases[currentPurchase.ProductId].HandleFailed();
                        Debug.Log("[ActionProductConsumed] Purchase failed");
                    }
                }
                else if (billingResult.purchase.state == GooglePurchaseState.PURCHASED)
                {
                    // For packs and subscriptions, the reward id saved in InitializePurchase is
                    // restored only if the saved SKU matches this item. Both saved values are then
                    // cleared so they aren't reused.
                    if (iap.ProductType == InAppPurchase.ProductTypes.Pack || iap.ProductType == InAppPurchase.ProductTypes.Subscription)
                    {
                        if (!string.IsNullOrEmpty(lastPurchasedRewardID) && lastPurchasedSKU == iap.ProductId)
                        {
                            iap.RewardId = lastPurchasedRewardID;
                            lastPurchasedRewardID = string.Empty;
                            lastPurchasedSKU = string.Empty;
                        }
                    }
                    // A non-empty developer payload wins over the restored reward id.
                    if (!string.IsNullOrEmpty(billingResult.purchase.developerPayload))
                        iap.RewardId = billingResult.purchase.developerPayload;
                    // Passes false plus the purchase token and signature from the billing result.
                    iap.HandlePurchase(false, billingResult.purchase.token, billingResult.purchase.signature);
                    Debug.Log("[ActionProductConsumed] Purchase succeed " + key);
                    return;
                }
            }
            else // product id is not found
                Debug.LogError("[ActionProductConsumed] Failed to purchase cause the item " + key + " is not found...");
        }
        else if (currentPurchase != null && inAppPurchases.ContainsKey(currentPurchase.ProductId))
            inAppPurchases[currentPurchase.ProductId].HandleFailed();

    }

    /// <summary>
    /// Removes itself first, so product details are requested once per handler attachment.
    /// </summary>
    void ActionBillingSetupFinished(BillingResult billingResult)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= ActionBillingSetupFinished;

        Debug.Log("[ActionBillingSetupFinished]");

        SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
    }

    /// <summary>
    /// Only logs how many receipts were passed in.
    /// </summary>
    public void RestorePurchase(List<GoogleProductTemplate> receipts)
    {
        Debug.Log("Restore google products: " + receipts.Count);
    }

    /// <summary>
    /// Ids come back in registration order, already prefixed but without the Google suffix.
    /// </summary>
    public string[] GetProductIdsByPlatform(InAppPurchase.Platform platform)
    {
        List<string> productIds = new List<string>();
        purchases.FindAll(p => p.PurchaseType == InAppPurchase.PurchaseTypes.Store && p.Platforms.Contains(platform)).ForEach(p => productIds.Add(p.ProductId));
        return productIds.ToArray();
    }

    /// <summary>
    /// Save-data values replace what Initialize loaded. StringToInt gets the current count together
    /// with the saved string.
    /// </summary>
    protected override void SetData()
    {
        lastPurchasedRewardID = Manager<InAppPurchaseManager>.saveData.Get("lastPurchasedRewardID");
        lastPurchasedSKU = Manager<InAppPurchaseManager>.saveData.Get("lastPurchasedSKU");
        inAppPurchaseCount = HandleData.StringToInt(inAppPurchaseCount, Manager<InAppPurchaseManager>.saveData.Get("inAppPurchaseCount"));
        // A count of zero falls back to the PlayerPrefs value if that key exists.
        if (inAppPurchaseCount == 0 && PlayerPrefs.HasKey("InAppPurchase_Count"))
            inAppPurchaseCount = PlayerPrefs.GetInt("InAppPurchase_Count");
        // Has an effect only after the registry has been built, because saved entries are matched
        // by ID.
        SetList(Manager<InAppPurchaseManager>.saveData.GetArrayList("iapTimers"));
    }

    /// <summary>
    /// Null reward ids and SKUs are stored as empty strings. The base GetData runs after the values
    /// are set.
    /// </summary>
    public override void GetData(Hashtable data)
    {
        Manager<InAppPurchaseManager>.saveData.Set("lastPurchasedRewardID", lastPurchasedRewardID ?? string.Empty);
        Manager<InAppPurchaseManager>.saveData.Set("lastPurchasedSKU", lastPurchasedSKU ?? string.Empty);
        Manager<InAppPurchaseManager>.saveData.Set("inAppPurchaseCount", inAppPurchaseCount);
        Manager<InAppPurchaseManager>.saveData.Set("iapTimers", GetList());
        base.GetData(data);
    }

    /// <summary>
    /// Keeps the loaded list as iapList and applies each saved entry to the purchase with the same
    /// ID. IDs that aren't registered are ignored.
    /// </summary>
    private void SetList(ArrayList iapList)
    {
        this.iapList = iapList;
        foreach (object iapData in iapList)
        {
            Hashtable iap = iapData.ToHashtable();
            InAppPurchase purchase = inAppPurchases.Get(iap.Get("ID"), null);
            if (purchase != null)
                purchase.SetData(iap);
        }
    }

    /// <summary>
    /// Saves only entries that can't be bought right now, which the save key calls iapTimers.
    /// Purchasable ones are rebuilt from configuration.
    /// </summary>
    private ArrayList GetList()
    {
        iapList.Clear();
        for (int i = 0; i < purchases.Count; i++)
            if (!purchases[i].IsPurchasable)
                iapList.Add(purchases[i].GetData());
        return iapList;
    }

    public void OnPurchaseHandled(InAppPurchase.ProductTypes productType, string rewardId)
    {
        // On the first purchase, when the count isn't yet positive, ads are switched off if they
        // are on.
        if (!inAppPurchaseCount.IsPositive() && Manager<DataManager>.Instance.Options.Ads)
            Manager<DataManager>.Instance.Options.ToggleAds();

        inAppPurchaseCount++;
        // For a lifetime subscription, IsPremiumLifeTimeSubscription is set to false. The
        // subscription is found by an exact match on rewardId.
        if (productType == InAppPurchase.ProductTypes.Subscription)
        {
            Subscription subscription = Manager<SubscriptionManager>.Instance.Subscriptions.Find(s => s.ID == rewardId);
            if (subscription.SubscriptionType == Subscription.SubscriptionTypes.LifeTime)
                Manager<SubscriptionManager>.Instance.IsPremiumLifeTimeSubscription = false;
        }
    }
}
