using UnityEngine;

/// <summary>
/// Progress message.
/// </summary>
public class ProgressMessage : Message
{
	/// <summary>
	/// Enum member names double as the message keys, because UpdateMessage passes ToString() of the
	/// chosen value on.
	/// </summary>
	public enum MessageTypes
	{
		HandlingPurchase,
		Reconnecting,
		RedeemingVoucher,
		ChangingLanguage,
		SendingGift,
		ConnectingToChat,
		RetrievingRooms,
		JoiningRoom,
		RestartGame,
		PleaseWait
	}

	/// <summary>
	/// Initializers for progress message.
	/// </summary>
	ProgressMessage.MessageTypes messageType = MessageTypes.Reconnecting;

	/// <summary>
	/// Unique getters for progress message.
	/// </summary>
	public ProgressMessage.MessageTypes MessageType { get { return messageType; } }

	/// <summary>
	/// Updators for progress message.
	/// </summary>
	public void UpdateMessage(MessageTypes _messageType, params object[] objects)
	{			
		messageType = _messageType;
		// The enum name becomes the message key, so renaming a member changes which text is shown.
		UpdateMessage(messageType.ToString());
	}
}
