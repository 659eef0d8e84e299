/*
 * Toolbar button that places a copy of the focused item next to the player. The copy comes from
 * matching inventory stacks when there are any, or is bought with gems or pearls when the item is
 * quick-purchasable. UpdateItem shows the item's mesh and calls UpdateInformation.
 * UpdateInformation gathers the inventory matches, picks the stack count or the price to show, and
 * checks for a free grid cell. PurchaseObject pays if needed, drops the item at that grid cell,
 * and passes the new object to the toolbar.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToolBarPurchaseButton : UIObject
{
    private Item item;
    /// <summary>
    /// Every inventory entry with the focused item's ID. When there are none, it holds the item's
    /// resource component, so First() always has an entry.
    /// </summary>
    private List<Item> inventoryItems;
    private UILabel stacksLabel;
    private bool hasStacks;
    private bool isPurchasable;
    private bool isPlacable;
    private Currency.Types currencyType;
    private int amount;
    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;
    private Vector2 targetPosition;

    private bool isInactive;

    [SerializeField]
    private Vector3 notPurchasableScale = new Vector3(90.0f, 90.0f, 90.0f);

    Vector3 baseItemPosition = Vector3.zero;
    Vector3 baseItemScale = Vector3.zero;

    private Dictionary<string, CurrencyObject> currencyObjects = new Dictionary<string, CurrencyObject>();

    public override void InitializeBase()
    {
        base.InitializeBase();
        cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("PurchasePrice", CachedTransform.FindChild("PurchasePrice"));
        cachedTransforms.Add("Stacks", CachedTransform.FindChild("Stacks"));
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));

        currencyObjects.Add("Gems", cachedTransforms["PurchasePrice"].FindChild("GemPrice").GetComponent<CurrencyObject>());
        currencyObjects.Add("Pearls", cachedTransforms["PurchasePrice"].FindChild("PearlPrice").GetComponent<CurrencyObject>());

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

        stacksLabel = cachedTransforms["Stacks"].GetComponent<UILabel>();

        // The starting position and scale are recorded once, so UpdateInformation can switch
        // between layouts with and without a price.
        baseItemPosition = cachedTransforms["ObjectHolder"].localPosition;
        baseItemScale = cachedTransforms["ObjectHolder"].localScale;
    }

    public void UpdateItem(Item item)
    {
        // The mesh and transform are rebuilt only when the item changes; switching to null keeps
        // the old display and skips the refresh.
        if (this.item != item)
        {
            this.item = item;

            if (item != null)
            {
                cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
                item.UpdateMesh(cachedMeshFilter);
                item.UpdateMaterials(cachedRenderer, false);
                UpdateInformation();
            }
        }
    }

    public void CheckForFreeSpace()
    {
        // Placement needs a free grid cell plus either an owned stack or a quick purchase.
        isPlacable = HasFreeSpace && (hasStacks || isPurchasable);
        // Shows the inactive background whenever the item can't be placed.
        UpdateInactive(!isPlacable || (!hasStacks && !isPurchasable));
    }

    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;

        cachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
    }

    private bool HasFreeSpace
    {
        get
        {
            // Getter with a side effect: it also stores the grid location. A location of (0, 0) on
            // x and z is treated as no free space.
            Vector3 targetPosition = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "ToolBarPurchase");
            this.targetPosition = new Vector2(targetPosition.x, targetPosition.z);
            return this.targetPosition != Vector2.zero;
        }
    }

    public void UpdateInformation()
    {
        inventoryItems = Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.FindAll(i => i.ID == item.ID);
        // Checked before the fallback below adds an entry, so hasStacks is true only for items
        // actually in the inventory.
        hasStacks = inventoryItems.IsFilled();

        if (inventoryItems.IsEmpty())
        {
            inventoryItems.Add(item.Resource.Component);
        }

        // Purchasability is read from the first entry, which may be the resource component
        // fallback.
        isPurchasable = inventoryItems.First().IsQuickPurchasable;

        CheckForFreeSpace();

        cachedTransforms["Stacks"].gameObject.SetActive(hasStacks);
        cachedTransforms["PurchasePrice"].gameObject.SetActive(isPurchasable);

        // Without a price, the holder drops to y 0 and uses notPurchasableScale.
        cachedTransforms["ObjectHolder"].localPosition = new Vector3(baseItemPosition.x, isPurchasable ? baseItemPosition.y : 0, baseItemPosition.z);
        cachedTransforms["ObjectHolder"].localScale = isPurchasable ? baseItemScale : notPurchasableScale;

        if (hasStacks)
        {
            int numberOfStacks = 0;
            // Sums stacks over all matching entries: entries with 3 and 2 stacks show "5".
            inventoryItems.HandleAction(i => numberOfStacks += i.CurrentStage.InventoryData.Stacks);
            
            stacksLabel.text = numberOfStacks.ToString();
        }
        else if (isPurchasable)
        {
            // A positive gem price wins: a gem price of 0 with a pearl price of 50 sets Pearls and
            // an amount of 50.
            currencyType = inventoryItems.First().CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0 ? Currency.Types.Gems : Currency.Types.Pearls;
            amount = currencyType == Currency.Types.Gems ? inventoryItems.First().CurrentStage.StoreData.ProcessedCatalogueGemPrice : inventoryItems.First().CurrentStage.StoreData.ProcessedCataloguePearlPrice;

            // Only the price path updates currency objects; the stacks path leaves them unchanged.
            UpdateCurrencyObjects();
        }
    }

    private void UpdateCurrencyObjects()
    {
        // Both the gem and the pearl object receive the same type and amount.
        foreach (KeyValuePair<string, CurrencyObject> o in currencyObjects) {
            o.Value.UpdateObject(currencyType, amount);
        }
    }

    public void PurchaseObject()
    {
        if (isPlacable)
        {
            bool pay = false;

            // Owned stacks are placed for free; no currency changes hands.
            if (hasStacks)
            {
                pay = true;
            }
            else if (isPurchasable)
            {
                // Quest and daily challenge progress is recorded only when the transaction
                // succeeds.
                if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount))
                {
                    Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Purchase, Objective.UpdateTypes.Add, item);
                    Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Purchase, DailyChallengeObjective.UpdateTypes.Add, 1, item);
                    pay = true;
                }
            }

            if (pay)
            {
                // The grid cell is computed again here, not taken from the stored targetPosition.
                Vector3 targetPosition = GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, "ToolBarPurchase");

                if (Manager<GameManager>.Instance.ItemSystem.StartAction(inventoryItems.First(), Character.Actions.Dropping, targetPosition))
                {
                    // The newest object in the item system is taken as the one just dropped, and
                    // the toolbar is pointed at it.
                    Item _item = Manager<GameManager>.Instance.ItemSystem.Objects.Last();

                    if (_item != null)
                    {
                        Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(_item);
                    }
                    // Recounts stacks and checks free space again after placement.
                    UpdateInformation();
                }
            }
        }
    }
}
