using UnityEngine;

/// <summary>
/// Asks before a save is deleted. A slot chosen in the save slots popup is deleted and that popup
/// shows again; without a slot the running game's save is deleted and the game must restart.
/// </summary>
public class DeleteSaveGamePopup : Popup
{
	#region Variables

	private string saveId;

	#endregion

	#region Properties

	public string SaveId
	{
		set
		{
			saveId = value;
		}
	}

	#endregion

	#region Buttons

	public void Delete()
	{
		if (string.IsNullOrEmpty(saveId) || saveId == HandleData.ActiveSaveId && Manager<GameManager>.Instance.GameIsReady)
		{
			HandleData.DeleteKey(HandleData.ActiveSaveId);
			saveId = null;
			Close();

			// Nothing may save the running game again, so only the restart message is left.
			((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.RestartGame);
			Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			Time.timeScale = 0f;
			return;
		}

		HandleData.DeleteKey(saveId);
		saveId = null;
		Cancel();
	}

	/// <summary>
	/// Closes the popup and shows the popup it was opened from again.
	/// </summary>
	public void Cancel()
	{
		Popup previous = Manager<MenuManager>.Instance.Popups.Previous;

		saveId = null;
		Close();

		if (previous != null)
		{
			Manager<MenuManager>.Instance.Popups.Previous = null;
			Manager<MenuManager>.Instance.Set<Popup>(previous.name, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
		}
	}

	#endregion
}
