using UnityEngine;

/// <summary>
/// Announces a theme the player unlocked: its name in the theme's colour and its pack model.
/// </summary>
public class ThemeUnlockedPopup : Popup
{
	#region Variables

	private ItemInformationData.Themes theme;
	private Transform themePackObject;

	#endregion

	#region Properties

	public ItemInformationData.Themes Theme
	{
		set
		{
			theme = value;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Theme", cachedTransforms["PopupPanel"].FindChild("Content/Theme"));
		cachedTransforms.Add("Themepack", cachedTransforms["PopupPanel"].FindChild("Content/Themepack"));
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		ThemeEvent themeEvent = Manager<ThemeEventManager>.Instance.GetEvent(theme);

		cachedTransforms["Theme"].GetComponent<LocalizedObject>().UpdateLabel(theme.ToString().ToUpper());
		cachedTransforms["Theme"].GetComponent<UILabel>().color = themeEvent.ThemeColor;

		// The pack of an earlier theme is taken away before the new one is shown.
		if (themePackObject != null)
		{
			Destroy(themePackObject.gameObject);
		}

		themePackObject = ((GameObject)Instantiate(themeEvent.ThemePackPrefab)).transform;
		themePackObject.parent = cachedTransforms["Themepack"];
		themePackObject.gameObject.SetActive(true);
		themePackObject.ResetLocal();
		SetLayer(themePackObject.gameObject);
	}

	#endregion
}
