using UnityEngine;

/// <summary>
/// A window shown over the current menu. Its content sits under "PopupPanel", with the title label
/// at "PopupPanel/TitleBar". MenuManager keeps one current popup; Close hands the place back.
/// </summary>
public class Popup : UIObject
{
	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("PopupPanel", CachedTransform.FindChild("PopupPanel"));
		cachedTransforms.Add("TitleBar", CachedTransform.FindChild("PopupPanel/TitleBar"));
	}

	/// <summary>
	/// Disables the popup and frees MenuManager's place for it, showing again a popup it hid.
	/// </summary>
	public virtual void Close()
	{
		Manager<MenuManager>.Instance.Close(this);
	}
}
