// Stand-in for NGUI's UIButton (NGUI UI library): a tap on the object (the OnClick message the Host sends) calls the onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() {
		if(enabled) {
			EventDelegate.Execute(onClick);
		}
	}
}
