// Stand-in for NGUI's UIEventTrigger (NGUI UI library): a press on the object (the OnPress message the Host sends) calls the onPress delegates, its release the onRelease delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour {
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool pressed) {
		if(enabled) {
			EventDelegate.Execute(pressed ? onPress : onRelease);
		}
	}
}
