/*
 * Pairs an offset position with an arrow GameObject for one side of a floater. Enable and Disable
 * toggle the arrow only when its active state would change.
 */
using UnityEngine;

public class FloaterSide {
	private GameObject arrowObject;
	private Vector3 positionOffset = Vector3.zero;

	public FloaterSide(Vector3 _positionOffset, GameObject _arrowObject) {
		this.positionOffset = _positionOffset;
		this.arrowObject = _arrowObject;
	}

	public Vector3 PositionOffset {
		get {
			return positionOffset;
		}
	}

	public GameObject ArrowObject {
		get {
			return arrowObject;
		}
	}

	public void Enable() {
		if(!arrowObject.activeSelf) {
			arrowObject.SetActive(true);
		}
	}

	public void Disable() {
		if(arrowObject.activeSelf) {
			arrowObject.SetActive(false);
		}
	}
}
