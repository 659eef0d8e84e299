/*
 * Shows one answer choice of a dialog. The label comes either from a dialog type, with optional
 * localization, or from a parsed answer line. A press sends the stored index to the dialog menu
 * that is currently open.
 */
using UnityEngine;

public class AnswerButton : UIObject {
	private Dialog.DialogTypes dialogType;

	private int index = -1;

	private UILabel answerLabel;
	private LocalizedObject answerLocalizedObject;

	#region Accessors

		public int Index { get { return index; } }
		public Dialog.DialogTypes DialogType { get { return dialogType; } }

	#endregion

	public override void InitializeBase() {
		base.InitializeBase();

		answerLabel = CachedTransform.FindChild("AnswerText").GetComponent<UILabel>();
		answerLocalizedObject = CachedTransform.FindChild("AnswerText").GetComponent<LocalizedObject>();
	}

	/// <summary>
	/// With localizeString, a null or empty text falls back to the dialog type's enum name in upper
	/// case as the localization key. Without it, the raw text goes straight to the label, even when
	/// it is null.
	/// </summary>
	public void UpdateAnswer(int _index, Dialog.DialogTypes _dialogType, string _answerText = null, bool localizeString = false) {
		index = _index;
		dialogType = _dialogType;

		if (localizeString) { 
			answerLocalizedObject.UpdateLabel(string.IsNullOrEmpty(_answerText) ? dialogType.ToString().ToUpper() : _answerText);
		} else {
			answerLabel.text = _answerText;
		}
	}

	/// <summary>
	/// This overload leaves dialogType unchanged. A null answer hides the button instead of
	/// clearing its text.
	/// </summary>
	public void UpdateAnswer(int _index, DialogAnswerLine answer) {
		index = _index;

		if (answer != null) {
			Enable();

			answerLabel.text = answer.CleanText;
		} else {
			Disable();
		}
	}

	/// <summary>
	/// Assumes the current menu is a DialogMenu. Index stays -1 until an UpdateAnswer call sets it.
	/// </summary>
	public void SelectAnswer() {
		((DialogMenu)Manager<MenuManager>.Instance.Menus.Current).SelectAnswer(index);
	}
}
