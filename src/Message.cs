using UnityEngine;

/// <summary>
/// A short popup with a title, a message and an optional continue button. Texts are looked up by
/// key: the message under the key itself, the title under "KEY_TITLE" and the button under
/// "KEY_BUTTON". UpdateMessage sets only the message and puts title and button back to the
/// message's own "TITLE" and "BUTTON".
/// </summary>
public class Message : Popup
{
	#region Variables

	protected LocalizedObject titleLocalizedObject = null;
	protected LocalizedObject messageLocalizedObject = null;
	protected LocalizedObject buttonLocalizedObject = null;
	protected UILabel buttonLabel = null;

	private const string TitleKey = "TITLE", ButtonKey = "BUTTON";

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		titleLocalizedObject = cachedTransforms["TitleBar"].GetComponent<LocalizedObject>();
		messageLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/Message").GetComponent<LocalizedObject>();
	}

	#endregion

	#region Texts

	/// <summary>
	/// Shows the message stored under the key; title and button go back to their own texts.
	/// </summary>
	public void UpdateMessage(string messageKey, params object[] objects)
	{
		titleLocalizedObject.UpdateLabel(TitleKey);
		UpdateLocalizedMessage(messageKey, objects);

		if(buttonLocalizedObject != null) {
			buttonLocalizedObject.UpdateLabel(ButtonKey);
		}
	}

	protected void UpdateLocalizedTitle(string key, params object[] objects)
	{
		titleLocalizedObject.UpdateLabel(key + "_TITLE", objects);
	}

	protected void UpdateLocalizedMessage(string key, params object[] objects)
	{
		messageLocalizedObject.UpdateLabel(key, objects);
	}

	protected void UpdateLocalizedButton(string key, params object[] objects)
	{
		buttonLocalizedObject.UpdateLabel(key + "_BUTTON", objects);
	}

	#endregion

	#region Buttons

	/// <summary>
	/// The continue button: closes the message; subclasses add what the message leads to.
	/// </summary>
	public virtual void Continue()
	{
		Close();
	}

	#endregion
}
