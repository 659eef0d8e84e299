/*
 * Models one purchasable product and applies its reward. The constructor stores the configuration,
 * prefixes the price with a currency code and defaults the platform list. The price can later be
 * replaced by a Google product or by UpdatePrice. HandlePurchase reports analytics, credits the
 * reward by product type, notifies the purchase manager for store purchases, then saves and syncs.
 * A purchase date acts as a cooldown: HandleAdWatched stamps it, TimeLeft counts down duration
 * minutes from it, IsPurchasable clears it once expired, and SetData and GetData carry it through
 * the saved hashtable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InAppPurchase : SavableHashtable {

	public enum Platform {

		iOS,
		Android
	};

	public enum ProductTypes {

        Gems,
		Pearls,
		Pack,
        Subscription
    }

	public enum PurchaseTypes {

		Store,
		Ad
	}

    private ProductTypes productType;
	private PurchaseTypes purchaseType;

    private int duration;

	private int rewardAmount;
    private int subscribedRewardAmount;

	private bool consumable;
    private bool requiresSubscription;

    private List<InAppPurchase.Platform> platforms;

    private GoogleProductTemplate googleProduct;

    /// <summary>
    /// Empty means no cooldown is running; it is persisted under the "Date" key.
    /// </summary>
    string purchaseDate = string.Empty;

    string productId = string.Empty;

    string price = string.Empty;

    string rewardId = string.Empty;

    /// <summary>
    /// Prefixed onto price and used by CurrencySymbol whenever no Google currency code is
    /// available.
    /// </summary>
    string debugCurrencyCode = "$";
    string debugPrice = string.Empty;

    public InAppPurchase(ProductTypes productType, PurchaseTypes purchaseType, string productId, string price, int rewardAmount, string rewardId, bool consumable = true, bool requiresSubscription = false, int subscribedRewardAmount = 0, int duration = 0, params Platform[] platforms) {
		
        this.productType = productType;
		this.purchaseType = purchaseType;

        this.productId = productId;

        // Code "$" and price "0.99" store "$0.99", while debugPrice keeps the bare "0.99" for
        // analytics.
        this.price = debugCurrencyCode + price;

        this.rewardAmount = rewardAmount;
        this.rewardId = rewardId;

		this.consumable = consumable;
        this.requiresSubscription = requiresSubscription;

        this.subscribedRewardAmount = subscribedRewardAmount;

        this.duration = duration;


        this.debugPrice = price;

        // When the given platforms are not filled (per IsFilled), the list takes every Platform
        // value, so iOS and Android.
        this.platforms = new List<Platform>(platforms.IsFilled() ? platforms : (Platform[])Enum.GetValues(typeof(Platform)));
	}

    public ProductTypes ProductType {
        get { return productType; }
    }

    public PurchaseTypes PurchaseType {
        get { return purchaseType; }
    }

    public int TimeLeft {
        // duration is in minutes. With duration 30 the window is 1800 seconds; 600 seconds after
        // the stamp this gives 1200, and after expiry it goes negative. It is zero when there is
        // no duration or no stamp.
        get { return duration == 0 || string.IsNullOrEmpty(purchaseDate) ? 0 : (duration * 60) - TimeData.GetSecondsElapsed(purchaseDate, TimeData.DateAndTime); }
    }

    public string TimeLeftFormatted {
        get { return TimeLeft.FormatTime(IntExtensions.TimeNotations.Short, ":"); }
    }

    public bool IsPurchasable {
        get {
            // This getter has a side effect: once TimeLeft is not positive it clears the stamp,
            // which ends the cooldown.
            if (string.IsNullOrEmpty(this.purchaseDate)) {
                return true;
            } else if (!this.TimeLeft.IsPositive()) {
                this.purchaseDate = string.Empty;
                return true;
            } else {
                return false;
            }
        }
    }

	public void HandleAdWatched() {

        // Stamps the current time, which starts the cooldown that TimeLeft and IsPurchasable read.
        this.purchaseDate = TimeData.DateAndTime;
	}

    public string ProductId {
		get { return productId; }
	}

    public string Price {
		get { return price; }
        set { price = value; }
	}

    public string RewardId {
		get { return rewardId; }
        set { rewardId = value; }
	}

    public int SubscribedRewardAmount {
        get { return this.subscribedRewardAmount; }
    }

    public int RewardedAmount {
        // The subscriber amount applies only to Store purchases while subscribed; Ad purchases
        // always give rewardAmount. For example, 100 versus 150 gives 150 for a subscribed store
        // buyer.
        get { return (this.purchaseType == PurchaseTypes.Store && Manager<SubscriptionManager>.Instance.IsSubscribed) ? this.subscribedRewardAmount : this.rewardAmount; }
    }

	public bool Consumable {
		get { return consumable; }
	}

    public bool RequiresSubscription {
        get { return requiresSubscription; }
        set { requiresSubscription = value; }
    }

    public List<InAppPurchase.Platform> Platforms {
        get { return this.platforms; }
    }

    /// <summary>
    /// Setting this replaces the prefixed debug price with the Google product's own price string,
    /// then calls Init on that product.
    /// </summary>
    public GoogleProductTemplate GoogleProduct {
        set { 
            
            this.googleProduct = value;

            this.price = googleProduct.price;

            googleProduct.Init(); 
        }

        get { return this.googleProduct; }
    }

    public decimal ParsedPrice {
        // Without a Google product, the CurrencySymbol-length prefix is cut off before parsing, so
        // "$0.99" parses as 0.99. This only works while the stored prefix matches
        // debugCurrencyCode, which UpdatePrice keeps true.
        get { return this.googleProduct != null ? this.googleProduct.ParsedPrice : decimal.Parse(this.price.Substring(this.CurrencySymbol.Length)); }
    }

    public string CurrencySymbol {
        // Uses the Google product's currency code when it is set and not empty, and otherwise
        // falls back to the debug code.
        get { return this.googleProduct != null ? (!string.IsNullOrEmpty(this.googleProduct.priceCurrencyCode) ? this.googleProduct.priceCurrencyCode : this.debugCurrencyCode) : this.debugCurrencyCode; }
    }

    public void UpdatePrice(string debugCurrencyCode, string price) {

        // Sets the code and the prefixed price together, so the prefix that ParsedPrice strips
        // matches the new code.
        this.debugCurrencyCode = debugCurrencyCode;

        this.price = debugCurrencyCode + price;
    }

    void HandleAnalytics(string price, string currencyCode, string receipt, string signature) {

        // Turns a price string into a whole number of hundredths: it splits on '.', then on ',',
        // and otherwise takes the whole string. "4.99" becomes 4*100+99 = 499.
        string[] values = price.Split('.');

        // An empty or single-element result means the separator was absent.
        if (ArrayExtensions.IsEmpty(values) || values.Length == 1) {

            values = price.Split(','); // locale dependent

            if (ArrayExtensions.IsEmpty(values) || values.Length == 1) {

                values = new string[] { price };
            }
        }

        // With no separator, the fractional part is an empty string given to StringToInt.
        int priceInInt = HandleData.StringToInt(0, values[0]) * 100 + HandleData.StringToInt(0, values.Length > 1 ? values[1] : string.Empty);

        Manager<AnalyticsManager>.Instance.BuyIapItem(this.productType.ToString(), currencyCode, priceInInt, this.productId, receipt, signature);
    }

    public void HandlePurchase(bool isVoucher = false, string receipt = null, string signature = null) {
        
        // Reward crediting, the purchase-manager callback and the purchase sound run inside the
        // AudioIgnore scope; saving and syncing run after it is disposed.
        using (new AudioIgnore("aftrekken-gems", "aftrekken-pearls", "optellen-gems", "optellen-pearls")) {

            // Analytics are skipped for vouchers and while IntroTutorial is true.
            if (!isVoucher && !Manager<TutorialManager>.Instance.IntroTutorial) {

                // With a Google product, it reports that product's parsed price, or debugPrice
                // when its price is empty, plus its symbol or the debug code, along with the
                // receipt and signature. Otherwise it reports the debug price and code with no
                // receipt.
                if (this.googleProduct != null) {

                     // dependent on locale, bad decimal report worldwide!
                    this.HandleAnalytics((string.IsNullOrEmpty(this.googleProduct.price) ? this.debugPrice : this.googleProduct.ParsedPrice.ToString()), string.IsNullOrEmpty(this.googleProduct.CurrencySymbol) ? this.debugCurrencyCode : this.googleProduct.CurrencySymbol, receipt, signature);
                
                } else {

                    this.HandleAnalytics(this.debugPrice, this.debugCurrencyCode, null, null);
                }
            }

            switch (this.productType) {

                case ProductTypes.Gems:

                    Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(this.RewardedAmount);

                    // Vouchers credit silently: no feedback message and no catalogue refocus.
                    if (!isVoucher) {

                        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseSuccessfulGems, this.RewardedAmount);
                        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

                        // Refocuses the catalogue only when it has a focused item.
                        if (CataloguePreviousButton.FocusedItem != null) {
                            CataloguePreviousButton.Focus();
                        }
                    }

                    break;

                case ProductTypes.Pearls:

                    Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Add(this.RewardedAmount);

                    if (!isVoucher) {

                        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseSuccessfulPearls, this.RewardedAmount);
                        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

                        if (CataloguePreviousButton.FocusedItem != null) {
                            CataloguePreviousButton.Focus();
                        }
                    }

                    break;

                case ProductTypes.Pack:

                    // An unknown rewardId logs an error and credits nothing, but the code after
                    // the switch still runs, including the callback, the sound and the save.
                    StarterPack starterPack = Manager<StarterPackManager>.Instance.StarterPacks.Find(p => (p.ID == this.rewardId));

                    if (starterPack == null) {

                        Debug.LogError("[StarterPackPurchaseFailed] Starter pack [" + this.rewardId + "] not found.");

                    } else {

                        starterPack.HandlePurchase();

                        ((StarterPackReceivedPopup)Manager<MenuManager>.Instance.Get<Popup>("StarterPackReceivedPopup")).StarterPack = starterPack;
                        Manager<MenuManager>.Instance.Set<Popup>("StarterPackReceivedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

                        if (Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled) {
                            Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                        }
                    }

                    break;

                case ProductTypes.Subscription:

                    // The start tab is set before the lookup, so it changes even when the
                    // subscription is not found.
                    Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;

                    Subscription subscription = Manager<SubscriptionManager>.Instance.Subscriptions.Find(s => (s.ID == this.rewardId));

                    if (subscription == null) {

                        Debug.LogError("[SubscriptionPurchaseFailed] Subscription [" + this.rewardId + "] not found.");

                    } else {

                        Manager<SubscriptionManager>.Instance.HandleSubscribed(subscription);

                        Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.VIP);

                        Manager<AnalyticsManager>.Instance.VIPSubscriptionBought();

                        if (Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled) {
                            Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                        }
                    }

                    break;
            }

            // Only Store purchases notify InAppPurchaseManager; ad rewards do not.
            if (this.purchaseType == PurchaseTypes.Store) {
                Manager<InAppPurchaseManager>.Instance.OnPurchaseHandled(this.ProductType, this.RewardId);
            }
            Manager<AudioManager>.Instance.PlayQueue("purchase", false, false);
        }

		// Runs for every product type, including failed pack or subscription lookups.
		HandleData.SaveGame();

        Manager<ParseManager>.Instance.SyncSaveGame();
	}

	public void HandleFailed() {

        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.PurchaseFailed);
        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	protected override void SetData() {

		// Only the date is restored; the ID written by GetData is not read back here.
		purchaseDate = HashtableExtensions.Get(saveData, "Date");
	}

	public override Hashtable GetData() {

        // Writes the ID and the date into saveData before the base class returns it.
        HashtableExtensions.Set(saveData, "ID", productId);
		HashtableExtensions.Set(saveData, "Date", purchaseDate);

		return base.GetData();
	}
}
