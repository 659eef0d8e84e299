/// <summary>
/// Serialized settings for one currency or subscription offer: product and purchase type, base and
/// subscriber rewards, duration, preview flag, catalogue mesh, id, enabled flag, a fallback debug
/// price and a display title. ProcessedTitle is the only computed member, and it reads the
/// subscription state each time it is called.
/// </summary>
[System.Serializable]
public class CurrencyPurchase {

    [UnityEngine.SerializeField]
    InAppPurchase.ProductTypes productType;
    [UnityEngine.SerializeField]
    InAppPurchase.PurchaseTypes purchaseType;
    [UnityEngine.SerializeField]
    int reward;
    [UnityEngine.SerializeField]
    int duration;
    [UnityEngine.SerializeField]
    int subscriptionReward;
    [UnityEngine.SerializeField]
    bool previewSubscription;
    [UnityEngine.SerializeField]
    UnityEngine.Mesh catalogueMesh;

    [UnityEngine.SerializeField]
    string id = string.Empty;
    [UnityEngine.SerializeField]
    string debugPrice = "0.99";
    [UnityEngine.SerializeField]
    bool enabled = true;
    [UnityEngine.SerializeField]
    string title = string.Empty;

    public string Id {
        get { return this.id; }
        set { this.id = value; }
    }

    public InAppPurchase.ProductTypes ProductType {
        get { return this.productType; }
        set { this.productType = value; }
    }

    public InAppPurchase.PurchaseTypes PurchaseType {
        get { return this.purchaseType; }
        set { this.purchaseType = value; }
    }

    public string DebugPrice {
        get { return this.debugPrice; }
        set { this.debugPrice = value; }
    }

    public int Reward {
        get { return this.reward; }
        set { this.reward = value; }
    }

    public int Duration {
        get { return this.duration; }
        set { this.duration = value; }
    }

    public int SubscriptionReward {
        get { return this.subscriptionReward; }
        set { this.subscriptionReward = value; }
    }

    public bool Enabled {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    public bool PreviewSubscription {
        get { return this.previewSubscription; }
        set { this.previewSubscription = value; }
    }

    public UnityEngine.Mesh CatalogueMesh {
        get { return this.catalogueMesh; }
        set { this.catalogueMesh = value; }
    }

    public string Title {
        get { return this.title; }
        set { this.title = value; }
    }

    public string ProcessedTitle {
        // The title is a format string whose {0} receives subscriptionReward while the player is
        // subscribed and reward otherwise. With rewards 100 and 150, "{0} Gems" reads "150 Gems"
        // when subscribed. A title holding a placeholder such as {1} makes string.Format throw
        // FormatException.
        get { return string.Format(this.title, Manager<SubscriptionManager>.Instance.IsSubscribed ? this.subscriptionReward : this.reward); }
    }
}
