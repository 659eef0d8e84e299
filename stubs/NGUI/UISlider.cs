// Stand-in for NGUI's UISlider (NGUI UI library): the slider's value from 0 to 1 and its foreground widget; nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour {
	/// <summary>The fill drawn for the value.</summary>
	public UIWidget foregroundWidget;

	[SerializeField]
	private float mValue = 1f;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
