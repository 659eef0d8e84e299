using System;
using UnityEngine;

/// <summary>
/// A tutorial step part that shows a line in the tutorial text bar. The text is found under ID in
/// the localization file of the running tutorial quest.
/// </summary>
[Serializable]
public class TutorialStepPartTextBox
{
	#region Fields
	[SerializeField] private string id = string.Empty;
	[SerializeField] private TextBar.MoveTextBar moveTextBar = TextBar.MoveTextBar.None;
	[SerializeField] private float delay;
	#endregion

	#region Properties
	public string ID { get { return id; } }
	#endregion

	#region Methods
	public void Show()
	{
		TextBar textBar = Manager<MenuManager>.Instance.InGameMenu.TextBar;

		if (!textBar.Enabled)
			textBar.Enable();

		Manager<TutorialManager>.Instance.StartCoroutine(textBar.UpdateText(this, moveTextBar, delay));
	}
	#endregion
}
