/*
 * Holds the editable list of currency purchases and the index of the selected one, and builds
 * numbered labels from their ids.
 */
using System.Collections.Generic;

[System.Serializable]
public class CurrencyPurchases {

    [UnityEngine.SerializeField]
    List<CurrencyPurchase> purchases = new List<CurrencyPurchase>();
    [UnityEngine.SerializeField]
    int selectedPurchase;

    string[] purchaseNames;

    public List<CurrencyPurchase> Purchases {
        get { return this.purchases; }
    }

    public int SelectedPurchase {
        get { return this.selectedPurchase; }
        set { this.selectedPurchase = value; }
    }

    public string[] PurchaseNames {
        get {
            // The cached label array is reallocated only when the purchase count changes, and
            // every entry is rewritten on each get. Ids x and y give "1) x" and "2) y" in list
            // order.
            if (this.purchaseNames == null || this.purchaseNames.Length != this.purchases.Count) {
                this.purchaseNames = new string[this.purchases.Count];
            }

            for (int i = 0; i < this.purchases.Count; i++) {
                this.purchaseNames[i] = (i + 1) + ") " + this.purchases[i].Id;
            }

            return this.purchaseNames;
        }
    }
}
