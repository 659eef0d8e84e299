// Stand-in for NGUI's UIScrollView (NGUI UI library): the panel it scrolls; nothing moves by itself, as there is no dragging.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	private UIPanel mPanel;

	public UIPanel panel {
		get {
			if(mPanel == null) {
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>Stops a spring still moving the panel, so the caller can place it.</summary>
	public void ResetData() {
		SpringPanel spring = GetComponent<SpringPanel>();
		if(spring != null) {
			spring.enabled = false;
		}
	}
}
