/*
 * Toolbar button that picks up the focused item. UpdateItem decides whether pick-up is allowed and
 * shows the active or inactive look to match. PickUpObject starts the pick-up action only while
 * the toolbar has focus.
 */
using UnityEngine;

public class ToolBarPickUpButton : UIObject
{
    private Item item;

    private bool canBePickedUp;
    private bool isInactive;
    
    public override void InitializeBase()
    {
        base.InitializeBase();
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));
        cachedTransforms.Add("Icon", CachedTransform.FindChild("Icon"));
        cachedTransforms.Add("IconInactive", CachedTransform.FindChild("IconInactive"));
    }
    
    public void UpdateItem(Item item)
    {
        if (this.item != item)
        {
            this.item = item;
         }
        
        // Allowed for any non-storage item. A storage item is allowed only while the inventory has
        // not reached its maximum for that item ID with the item's stacks.
        canBePickedUp = item != null && (!item.CurrentStage.IsStorage || !Manager<GameManager>.Instance.ItemSystem.Inventory.ReachedMax(item.ID, item.CurrentStage.InventoryData.Stacks));
        
        UpdateInactive(!canBePickedUp);
    }
    
    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;
        
        // The inactive background and the inactive icon are shown together, and the normal icon is
        // shown in their place otherwise.
        cachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
        cachedTransforms["Icon"].gameObject.SetActive(!this.isInactive);
        cachedTransforms["IconInactive"].gameObject.SetActive(this.isInactive);
    }
    
    public void PickUpObject()
    {
        if (Manager<MenuManager>.Instance.InGameMenu.ToolBar.HasFocus && canBePickedUp)
        {
            Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.PickingUp, item);
            // Focus is dropped and the toolbar refreshed, so the next press needs focus again.
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.LoseFocus();
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateInformation();
        }
    }
}
