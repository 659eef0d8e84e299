using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The three save slots: choosing one makes it the active save, and the game goes on with it.
/// </summary>
public class SaveGamePopup : Popup
{
	#region Variables

	private static readonly string[] saveIds = { HandleData.SAVE_ID, HandleData.SAVE_ID_2, HandleData.SAVE_ID_3 };

	private List<SaveFileField> saveFileFields = new List<SaveFileField>();

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		for (int i = 0; i < saveIds.Length; i++)
		{
			SaveFileField saveFileField = cachedTransforms["PopupPanel"].FindChild("Content/SaveFile" + (i + 1)).GetComponent<SaveFileField>();
			saveFileField.InitializeBase();
			saveFileFields.Add(saveFileField);
		}
	}

	#endregion

	#region Visibility

	/// <summary>
	/// The slots are read again each time, as one may have been saved or deleted meanwhile.
	/// </summary>
	public override void Show()
	{
		base.Show();

		for (int i = 0; i < saveFileFields.Count; i++)
		{
			saveFileFields[i].Initialize(saveIds[i]);
			saveFileFields[i].Show();
		}
	}

	#endregion

	#region Slots

	/// <summary>
	/// A slot was chosen (HandleData.ActiveSaveId is set): the popup closes and the game loads
	/// that slot.
	/// </summary>
	public void ClosePopup()
	{
		Close();
	}

	#endregion
}
