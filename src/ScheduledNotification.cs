using System;
using System.Collections;

/// <summary>
/// A local notification planned for a fire date; NotificationManager keeps the ones sent so they
/// can be saved and rescheduled.
/// </summary>
public class ScheduledNotification
{
	#region Enums
	public enum NotificationType
	{
		Levelup,
		EvolveComplete,
		BankingComplete,
		TutorialIncomplete,
		SpecialEvent,
		Announcement
	}
	#endregion

	#region Fields
	private NotificationType type;
	private string message;
	private DateTime fireDate;
	#endregion

	#region Properties
	public NotificationType Type { get { return type; } }
	public DateTime FireDate { get { return fireDate; } set { fireDate = value; } }

	/// <summary>
	/// Looked up under the type's name in the NotificationManager's localization file; the
	/// inspector message is the English text.
	/// </summary>
	public string LocalizedMessage
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager", "NotificationManager", type.ToString().ToUpper(), message); }
	}
	#endregion

	#region Constructors
	public ScheduledNotification(NotificationType _type, string _message, DateTime _fireDate)
	{
		type = _type;
		message = _message;
		fireDate = _fireDate;
	}
	#endregion

	#region Data
	/// <summary>
	/// The type is stored as its number and read back with HandleData.StringToInt.
	/// </summary>
	public Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Set("Type", (int)type);
		data.Set("FireDate", fireDate.ToString());
		return data;
	}
	#endregion
}
