using System;
using UnityEngine;

/// <summary>
/// A calendar event (e.g. a holiday) announced by a local notification on its day, set in the
/// NotificationManager's inspector.
/// </summary>
[Serializable]
public class EventNotification
{
	#region Fields
	[SerializeField] private string id = string.Empty;
	[SerializeField] private string title = string.Empty;
	[SerializeField] private string message = string.Empty;
	[SerializeField] private int year = 2000;
	[SerializeField] private int month = 1;
	[SerializeField] private int day = 1;
	[SerializeField] private bool repeatEachYear;

	private bool sent;
	#endregion

	#region Properties
	public DateTime Date { get { return new DateTime(year, month, day); } }
	public bool RepeatEachYear { get { return repeatEachYear; } }

	/// <summary>
	/// Set once scheduled, so one pass does not schedule the event twice.
	/// </summary>
	public bool Sent { get { return sent; } set { sent = value; } }

	public string LocalizedTitle
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager", "NotificationManager", id + "_TITLE", title); }
	}

	public string LocalizedMessage
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager", "NotificationManager", id + "_MESSAGE", message); }
	}
	#endregion
}
