using System;
using UnityEngine;

/// <summary>
/// An item theme (pack): active between its dates each year, or unlocked for good (e.g. as a daily
/// reward), with its name, colours and pack object for the catalogue.
/// </summary>
[Serializable]
public class ThemeEvent
{
    [SerializeField]
    private ItemInformationData.Themes theme;
    [SerializeField]
    private string displayName = string.Empty;
    /// <summary>
    /// Without dates the theme is never active by date, only when unlocked.
    /// </summary>
    [SerializeField]
    private bool hasDates;
    [SerializeField]
    private Date startDate = new Date();
    [SerializeField]
    private Date endDate = new Date();
    [SerializeField]
    private bool unlockable = true;
    [SerializeField]
    private Color themeColor = Color.white;
    [SerializeField]
    private Color themeBadgeColor = Color.white;
    [SerializeField]
    private GameObject themePackPrefab;

    private bool isUnlocked;
    private Transform themePackChild;

    public ItemInformationData.Themes Theme
    {
        get { return theme; }
    }

    public bool IsUnlocked
    {
        get { return isUnlocked; }
        set { isUnlocked = value; }
    }

    /// <summary>
    /// Today lies between the dates, whatever the year.
    /// </summary>
    public bool IsActive
    {
        get { return hasDates && TimeData.IsWithinDates(startDate, endDate, true); }
    }

    /// <summary>
    /// The theme's items can be had now: it is active or unlocked.
    /// </summary>
    public bool IsActiveSet
    {
        get { return IsActive || isUnlocked; }
    }

    public bool IsUnlockable
    {
        get { return unlockable && !isUnlocked; }
    }

    public string LocalizedDisplayName
    {
        get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Themes", "DisplayNames", theme.ToString().ToUpper(), displayName); }
    }

    public Color ThemeColor
    {
        get { return themeColor; }
    }

    public Color ThemeBadgeColor
    {
        get { return themeBadgeColor; }
    }

    public GameObject ThemePackPrefab
    {
        get { return themePackPrefab; }
    }

    /// <summary>
    /// A copy of the pack object for the catalogue's front, made on first use.
    /// </summary>
    public Transform ThemePackChild
    {
        get
        {
            if (themePackPrefab != null && themePackChild == null)
                themePackChild = ((GameObject)UnityEngine.Object.Instantiate(GameResources.GetGameObject(themePackPrefab))).transform;

            return themePackChild;
        }
    }
}
