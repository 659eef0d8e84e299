using UnityEngine;

/// <summary>
/// Asks, at the first notification the game would schedule, whether it may send notifications.
/// Accepting schedules the waiting notification (and closes the popup); denying leaves every
/// notification of this session unscheduled.
/// </summary>
public class NotificationAcceptPopup : Popup
{
	#region Buttons

	public void Accept()
	{
		Manager<NotificationManager>.Instance.HandleCachedNotification(false);
	}

	public void Deny()
	{
		Manager<NotificationManager>.Instance.HandleCachedNotification(true);
		Close();
	}

	#endregion
}
