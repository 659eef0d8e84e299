/// <summary>
/// Button for one save slot. It holds the slot's source, cloud or local, and its save data string
/// for whoever handles the press, and shows the saved level on a localized label.
/// </summary>
public class SelectSaveGameButton : UIObject
{
    public enum SaveGameTypes
    {
        Cloud,
        Local
    }

    private SaveGameTypes saveGameType;
    public SaveGameTypes SaveGameType
    {
        get
        {
            return saveGameType;
        }
        set
        {
            saveGameType = value;
        }
    }

    private string saveGame;
    public string SaveGame
    {
        get
        {
            return saveGame;
        }
        set
        {
            saveGame = value;
        }
    }

    private LocalizedObject levelLocalizedObject;

    public void Init()
    {
        // Init must be called before UpdateLevellabel, since the label is only looked up here.
        levelLocalizedObject = this.transform.FindChild("LevelLabel").GetComponent<LocalizedObject>();
    }

    public void UpdateLevellabel(int level)
    {
        // An empty key is passed, and the level is passed as the format argument.
        levelLocalizedObject.UpdateLabel(string.Empty, level);
    }
}
