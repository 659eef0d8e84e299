/// <summary>
/// Tab in the inventory popup. Each tab has a "Default" and a "Selected" child, and exactly one is
/// shown. Both titles use the tab's enum name in capitals as the localization key. Selecting the
/// achievements tab opens the achievement list; any other tab asks the current InventoryPopup to
/// switch selection.
/// </summary>
public class TabButton : UIObject
{
    private InventoryPopup.TabPaths id;
    public InventoryPopup.TabPaths ID
    {
        get
        {
            return id;
        }
    }

    public void Initialize(InventoryPopup.TabPaths _id, string _title = null)
    {
        // The id must be set before InitButtonPart runs, because both titles read it.
        id = _id;
        InitButtonPart("Default");
        InitButtonPart("Selected"); 
    }

    public void InitButtonPart(string _id)
    {
        // Dictionary.Add throws on a duplicate key, so Initialize may run only once per tab.
        cachedTransforms.Add(_id, CachedTransform.FindChild(_id));
        // For a tab named ProgressTab the key is PROGRESSTAB.
        cachedTransforms[_id].FindChild("Title").FindChild("Title").GetComponent<LocalizedObject>().UpdateLabel(id.ToString().ToUpper());
    }

    public void SelectTab()
    {
        if (id == InventoryPopup.TabPaths.AchievementsTab)
        {
            Manager<AchievementsManager>.Instance.ShowAchievementList();
        }
        else
        {
            // Resets the previous-catalogue state before switching tabs, then relies on the
            // current popup being an InventoryPopup.
            CataloguePreviousButton.ResetPrevious();
            (Manager<MenuManager>.Instance.Popups.Current as InventoryPopup).UpdateSelection(this);
        }
    }

    public void UpdateSelected(bool selected)
    {
        cachedTransforms["Default"].gameObject.SetActive(!selected);
        cachedTransforms["Selected"].gameObject.SetActive(selected);
    }
}
