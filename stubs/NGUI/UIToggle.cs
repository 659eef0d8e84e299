// Stand-in for NGUI's UIToggle (NGUI UI library): a check box's value; a tap flips it, and a change calls the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	/// <summary>The value the toggle starts with, and returns to on Reset.</summary>
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive;
	private bool mStarted;

	public bool value {
		get {
			if(!mStarted) {
				mStarted = true;
				mIsActive = startsActive;
			}
			return mIsActive;
		}
		set {
			if(this.value != value) {
				mIsActive = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	/// <summary>Puts the toggle back on its starting value.</summary>
	public void Reset() {
		value = startsActive;
	}

	void OnClick() {
		if(enabled) {
			value = !value;
		}
	}
}
