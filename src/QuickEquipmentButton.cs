/// <summary>
/// Quick-select equipment slot. UpdateButton shows a "Highlight" frame whenever the item is
/// equipped or is the QuickEquipment suggestion, with an "Unequip" child for equipped items and a
/// "Suggested" child for suggested ones. UpdateEquipment acts on a press. If the slot holds the
/// suggested item and that item is marked UseIfSuggested, it equips the item straight away through
/// the in-game EquipmentButton coroutine. Otherwise the press goes to
/// QuickEquipment.UpdateEquipment. UpdateLabel never shows a count; it only moves the label's
/// pivot.
/// </summary>
public class QuickEquipmentButton : QuickButton
{
    public override void InitializeBase()
    {
        base.InitializeBase();
        cachedTransforms.Add("Highlight", this.CachedTransform.FindChild("Highlight"));
        cachedTransforms.Add("Unequip", this.CachedTransform.FindChild("Highlight/Unequip"));
        cachedTransforms.Add("Suggested", this.CachedTransform.FindChild("Highlight/Suggested"));
        amountLabel = this.CachedTransform.FindChild("Stamina").GetComponent<UILabel>();
    }

    public override void UpdateButton(Item _item)
    {
        base.UpdateButton(_item);

        bool isEquiped = item != null && item.CurrentStage.EquipmentData.Equiped;
        // An item counts as suggested only while it is not already equipped, so "Unequip" and
        // "Suggested" are never active at the same time.
        bool isSuggested = item != null && !item.CurrentStage.EquipmentData.Equiped && item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;

        cachedTransforms["Highlight"].gameObject.SetActive(isEquiped || isSuggested);
        cachedTransforms["Unequip"].gameObject.SetActive(isEquiped);
        cachedTransforms["Suggested"].gameObject.SetActive(isSuggested);
    }

    public void UpdateEquipment()
    {
        if (IsTouchOrMouseInteractionAllowed() && item != null && !Manager<GameManager>.Instance.Player.IsInactive)
        {
            if (item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem
             && item.CurrentStage.EquipmentData.UseIfSuggested)
            {
                // The coroutine runs on EquipmentButton, so the equip sequence belongs to that
                // object and does not stop when this slot is disabled.
                Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.
                                     StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(item));
            }
            else
            {
                // Covers every other case, including the suggested item when UseIfSuggested is
                // false.
                Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(this);
            }
        }
    }

    public override void UpdateLabel()
    {
        bool isSuggested = item != null && !item.CurrentStage.EquipmentData.Equiped && item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
        amountLabel.pivot = isSuggested ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
        // The label is always cleared; the pivot turns left for a suggested item and stays
        // centered otherwise.
        amountLabel.text = string.Empty;
    }
}
