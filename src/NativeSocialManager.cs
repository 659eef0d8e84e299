using UnityEngine;

/// <summary>
/// Hands screenshots to the device's own share sheet.
/// </summary>
public class NativeSocialManager : Manager<NativeSocialManager>
{
	#region Methods
	/// <summary>
	/// Shares the image with any app that takes it, with the localized caption and text. The
	/// texture is read during the call, so the caller may destroy it right after.
	/// </summary>
	public void Share(Texture2D image)
	{
		string caption = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/" + className, className, "SHARE_CAPTION", "Share");
		string content = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/" + className, className, "SHARE_CONTENT", "Look at my island!");

		NativeSharing.Share(NativeSharing.SharePlatform.AllApps, caption, content, image);
	}
	#endregion
}
