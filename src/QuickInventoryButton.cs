/// <summary>
/// Quick-inventory slot. UpdateButton shows a gem or pearl icon for quick-purchasable items and
/// refreshes the selection frame against QuickInventory.SelectedButton. UpdateSelected also reports
/// the selection to the tutorial conditions. SelectButton hands the press to
/// QuickInventory.UpdateSelection, which is expected to call back into UpdateSelected. UpdateLabel
/// shows the effective stack count for the current quick-inventory action.
/// </summary>
public class QuickInventoryButton : QuickButton
{
    public override void InitializeBase()
    {
        base.InitializeBase();
        cachedTransforms.Add("Selected", this.CachedTransform.FindChild("Selected"));
        cachedTransforms.Add("Gem", this.CachedTransform.FindChild("Gem"));
        cachedTransforms.Add("Pearl", this.CachedTransform.FindChild("Pearl"));
        amountLabel = this.CachedTransform.FindChild("Stacks").GetComponent<UILabel>();
    }

    public override void Disable()
    {
        base.Disable();
    }

    public override void UpdateButton(Item _item)
    {
        base.UpdateButton(_item);

        bool hasCost = item != null && item.IsQuickPurchasable;
        // A gem price of zero or less means the item is sold for pearls: a gem price of 0 gives
        // Pearls, and a gem price of 5 gives Gems. When there is no cost the type falls back to
        // Gems, but both icons stay hidden below.
        Currency.Types type = hasCost && item.CurrentStage.StoreData.ProcessedCatalogueGemPrice <= 0 ? Currency.Types.Pearls : Currency.Types.Gems;

        cachedTransforms["Gem"].gameObject.SetActive(hasCost && type == Currency.Types.Gems);
        cachedTransforms["Pearl"].gameObject.SetActive(hasCost && type == Currency.Types.Pearls);

        UpdateSelected(Manager<MenuManager>.Instance.QuickInventory.SelectedButton == this);
    }

    public void UpdateSelected(bool selected)
    {
        cachedTransforms["Selected"].gameObject.SetActive(selected);

        if (item != null)
        {
            // The last argument is 0 when the item was selected and 1 when it was deselected, so a
            // tutorial step waiting on SelectItem for this item ID can tell the two apart.
            Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectItem, item.ID, selected ? 0 : 1);
        }
    }

    public void SelectButton()
    {
        if (item != null)
        {
            // Selection is allowed while the player is active, or while the player is inactive but
            // fishing.
            if (!Manager<GameManager>.Instance.Player.IsInactive
             || Manager<GameManager>.Instance.Player.IsFishing)
            {
                if (IsTouchOrMouseInteractionAllowed())
                {

                    Manager<MenuManager>.Instance.QuickInventory.UpdateSelection(this);
                }
            }
        }
    }

    public override void UpdateLabel()
    {
        // Reads item without a null check, so it must only be called while the slot holds an item;
        // the count depends on the current QuickInventory.Action.
        amountLabel.text = item.CurrentStage.InventoryData.HasStacks ? item.CurrentStage.InventoryData.EffectiveStacks(Manager<MenuManager>.Instance.QuickInventory.Action).ToString() : string.Empty;
    }
}
