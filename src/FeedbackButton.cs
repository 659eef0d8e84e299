/*
 * Opens the support web page through the menu manager when the button is pressed.
 */
using UnityEngine;

public class FeedbackButton : UIObject
{
	#region Methods

	public void HandleFeedback()
	{
		Manager<MenuManager>.Instance.OpenWebPage("http://support.example/", false);
	}

	#endregion
}
