// Stand-in for NGUI's UIToggle (NGUI UI library): a check box's value; a tap flips it, and a change calls the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	/// <summary>The value the toggle starts with, and returns to on Reset.</summary>
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive;
	private bool mStarted;

	/// <summary>Before Start a value only changes the starting value, as in NGUI.</summary>
	public bool value {
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if(!mStarted) {
				startsActive = value;
			} else if(mIsActive != value) {
				mIsActive = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	/// <summary>At start the toggle takes its starting value and tells its listeners.</summary>
	void Start() {
		mStarted = true;
		mIsActive = !startsActive;
		value = startsActive;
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
