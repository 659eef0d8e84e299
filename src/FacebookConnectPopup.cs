using UnityEngine;

/// <summary>
/// Asks the player to connect with Facebook (Settings, Connect). Connecting asks for the login; a
/// login that succeeds closes the popup (FacebookManager.OnLoggedIn), one that is cancelled or
/// fails closes it here, and the settings still offer Connect.
/// </summary>
public class FacebookConnectPopup : Popup
{
	#region Visibility

	public override void Enable()
	{
		base.Enable();

		Manager<AnalyticsManager>.Instance.FacebookPopupSeen();
	}

	#endregion

	#region Buttons

	public void Connect()
	{
		Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Read, Manager<AnalyticsManager>.Instance.FacebookConnected);

		if (!Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			Manager<AnalyticsManager>.Instance.FacebookDenied();
			Close();
		}
	}

	#endregion
}
