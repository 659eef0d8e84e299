// Stand-in for NGUI's UIInput (NGUI UI library): the text typed into an input field, as data (there is no keyboard).
using UnityEngine;

public class UIInput : MonoBehaviour {
	public string value = string.Empty;
}
