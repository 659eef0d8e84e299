// Stand-in for NGUI's UICamera (NGUI UI library): the event system's last touch position, which the Host's input sets.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Vector2 lastTouchPosition = Vector2.zero;
}
