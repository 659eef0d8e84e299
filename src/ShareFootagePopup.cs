using UnityEngine;

/// <summary>
/// Offers to record the game to share it (the HUD's record button). Record closes the popup and
/// starts the recording; the record button then stops it and opens the recorder's share view.
/// </summary>
public class ShareFootagePopup : Popup
{
	#region Buttons

	public void Record()
	{
		Close();
		Manager<RecordManager>.Instance.StartRecording();
	}

	#endregion
}
