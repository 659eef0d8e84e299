/*
 * One entry of the debug popup, labelled with its key index and an option title. A press either
 * loads the option's sub-options into the popup or logs the title.
 */
using UnityEngine;

public class DebugButton : UIObject {
	private DebugOption option;
	private UILabel textLabel;

	private int keyIndex = -1;
	private string baseText = string.Empty;

	#region Accessors

		public DebugOption Option { get { return option; } }

	#endregion

	public override void InitializeBase() {
		base.InitializeBase();

		textLabel = CachedTransform.FindChild("Title").GetComponent<UILabel>();
	}

	public void Initialize(int _keyIndex) {
		keyIndex = _keyIndex;
		// For key index 3 the prefix is "[3] ", and it is placed before the option title.
		baseText = "[" + keyIndex + "] ";

		Disable();
	}

	public void UpdateButton(DebugOption _option) {
		option = _option;

		if (option != null) {
			textLabel.text = baseText + option.Title;
			Enable();
		} else {
			Disable();
		}
	}

	/// <summary>
	/// Expects option to be set. The button is only enabled after UpdateButton has received a
	/// non-null option.
	/// </summary>
	public void Handle() {
		if (option.SubOptions != null) {
			Manager<MenuManager>.Instance.Get<DebugPopup>("DebugPopup").UpdateOptions(option.SubOptions);
		} else {
			Debug.Log(option.Title);
		}
	}
}
