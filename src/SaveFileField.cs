/*
 * Represents one save slot: it reads the stored save for its id, shows either that save's date and
 * level or a new-game button, and lets the player select or delete the slot. Initialize must
 * receive the id before Show, which calls Refresh to rebuild what is visible.
 */
using UnityEngine;

public class SaveFileField : UIObject
{
    #region Fields

    /// <summary>
    /// date and level are filled only by Initialize, so Refresh shows the values read at that time.
    /// </summary>
    private string saveId;
    private bool hasSaveData;
    private string level;
    private string date;

    #endregion

    #region Methods

    /// <summary>
    /// Load in and store the data for showing the file.
    /// </summary>
    public void Initialize(string saveId)
    {
        this.saveId = saveId;
        hasSaveData = HandleData.HasKey(saveId);

        if (hasSaveData)
        {
            Prime31.Json.useSimpleJson = true;

            // The stored string is decoded as JSON; the date is read directly, and the XP entry
            // under LevelManager is turned into a level number for display.
            object save = Prime31.Json.decode(HandleData.GetString(saveId));
            var saveData = save.ToHashtable();

            date = saveData.Get("Date");
            var levelData = saveData.GetHashtable("LevelManager");
            int xp = HandleData.StringToInt(0, levelData.Get("XP"));
            level = Manager<LevelManager>.Instance.GetLevelFromXP(xp).ToString();
        }
    }

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    public void Refresh()
    {
        // hasSaveData is checked again because the stored key may have changed since Initialize.
        hasSaveData = HandleData.HasKey(saveId);

        CachedTransform.FindChild("DeleteButton").gameObject.SetActive(hasSaveData);
        CachedTransform.FindChild("SaveFileButton/Save").gameObject.SetActive(hasSaveData);
        CachedTransform.FindChild("SaveFileButton/New").gameObject.SetActive(!hasSaveData);

        if (hasSaveData)
        {
            CachedTransform.FindChild("SaveFileButton/Save/Date").GetComponent<UILabel>().text = date;
            CachedTransform.FindChild("SaveFileButton/Save/Level").GetComponent<UILabel>().text = level;
        }
    }

    public void SelectFile()
    {
        // Makes this slot the active save, then closes the current popup, which is cast to
        // SaveGamePopup.
        HandleData.ActiveSaveId = saveId;
        ((SaveGamePopup)Manager<MenuManager>.Instance.Popups.Current).ClosePopup();
    }

    public void DeleteFile()
    {
        ((DeleteSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>( "DeleteSaveGamePopup" )).SaveId = saveId;
        // The delete popup receives this slot's id before it is opened, and the current popup is
        // hidden rather than disabled.
        Manager<MenuManager>.Instance.Set<Popup>( "DeleteSaveGamePopup" , MenuManager.TransitionTypes.None , MenuManager.DisableTypes.Hide , MenuManager.EnableTypes.Enable , false );
    }

    #endregion
}
