/// <summary>
/// One part of the story that is pushed to friends, such as a level reached or fish caught; the
/// enum order is the order the parts are told in.
/// </summary>
public class StoryNotification
{
	#region Enums
	public enum NotificationType
	{
		Level,
		Planting,
		Harvesting,
		CaughtFish,
		CaughtBug,
		StockMarket,
		Unlock,
		VIP
	}
	#endregion

	#region Fields
	private NotificationType type;
	private string message;
	private object[] parameters = new object[0];
	#endregion

	#region Properties
	public NotificationType Type { get { return type; } }

	/// <summary>
	/// Values filled into the message's {0}, {1}... placeholders.
	/// </summary>
	public object[] Parameters { get { return parameters; } set { parameters = value ?? new object[0]; } }

	public string LocalizedMessage
	{
		get
		{
			string text = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager", "NotificationManager", "STORY_" + type.ToString().ToUpper(), message);
			return string.IsNullOrEmpty(text) ? string.Empty : string.Format(text, parameters);
		}
	}
	#endregion

	#region Constructors
	public StoryNotification(NotificationType _type, string _message)
	{
		type = _type;
		message = _message;
	}
	#endregion
}
