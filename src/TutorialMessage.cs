using UnityEngine;

/// <summary>
/// Tutorial message.
/// </summary>
public class TutorialMessage : Message
{
	/// <summary>
	/// Member names are passed on as message keys through ToString(), so renaming one changes which
	/// text is looked up.
	/// </summary>
	public enum MessageTypes
	{
		TutorialFarming,
		TutorialFishing,
		TutorialBanking,
		TutorialSilo,
		NoteTownhall,
		NoteMuseum
	}
	
	/// <summary>
	/// Initializers for tutorial message.
	/// </summary>
	TutorialMessage.MessageTypes messageType = new TutorialMessage.MessageTypes();

	/// <summary>
	/// Base initializer for tutorial message.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		// Prepare popup message information panel
		buttonLabel = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<UILabel>();
		// The label and its LocalizedObject both sit on the continue button title, so the button
		// text can be set directly or through localization.
		buttonLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<LocalizedObject>();
	}
	
	/// <summary>
	///	Sets a message to default message type 
	/// </summary>
	public void UpdateMessage(MessageTypes _messageType, params object[] objects)
	{			
		messageType = _messageType;
		// The string passed on is the enum member name, for example "TutorialSilo".
		UpdateMessage(messageType.ToString());
	}
}
