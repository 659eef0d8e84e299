// Stand-in for NGUI's UIDrawCall (NGUI UI library): only the clipping modes a panel can take; nothing is drawn.
using UnityEngine;

public class UIDrawCall : MonoBehaviour {
	public enum Clipping { None, SoftClip }
}
