/// <summary>
/// Toolbar button that rotates the focused item by one step and saves the game.
/// </summary>
public class ToolBarRotateButton : UIObject
{
    Item item;
    bool isInactive;

    public override void InitializeBase()
    {
        base.InitializeBase();
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));
    }

    public void UpdateItem(Item item)
    {
        if (this.item != item)
        {
            this.item = item;
        }

        // Only an item without a RotateObject component clears the inactive state; otherwise the
        // previous state stays.
        if (item != null && item.GetComponent<RotateObject>() == null)
        {
            UpdateInactive(false);
        }
    }

    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;

        cachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
    }

    public void RotateObject()
    {
        if (Manager<MenuManager>.Instance.InGameMenu.ToolBar.HasFocus)
        {
            // Requires item to be set, and rotates only items without a RotateObject component,
            // saving straight after.
            if (item.GetComponent<RotateObject>() == null)
            {
                Manager<GameManager>.Instance.ItemSystem.RotateItem(item);
                HandleData.SaveGame();
            }
        }
    }
}
