using UnityEngine;

/// <summary>
/// A shop in the world whose counter shows items for sale (linked through the item's store data).
/// </summary>
public class Store : MonoBehaviour
{
    /// <summary>
    /// An item of the counter was bought: it counts as bought once more, and with a purchase limit
    /// reached it leaves the counter.
    /// </summary>
    public void HandlePurchased(Item item)
    {
        ItemStoreData storeData = item.CurrentStage.StoreData;
        storeData.TimesBought++;

        if (storeData.PurchaseLimit && storeData.TimesBought >= storeData.NumberOfPurchases)
        {
            storeData.LinkedStore = null;
            item.RemoveObject(true, false);
        }
    }
}
