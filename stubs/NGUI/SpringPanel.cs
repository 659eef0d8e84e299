// Stand-in for NGUI's SpringPanel (NGUI UI library): springs a clipped panel to a position, moving its clip offset along, one frame step at a time.
using UnityEngine;

public class SpringPanel : MonoBehaviour {
	private Vector3 target;
	private float strength = 10f;
	private UIPanel panel;

	/// <summary>Starts (or retargets) the spring of the panel on the object.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if(spring == null) {
			spring = go.AddComponent<SpringPanel>();
		}
		spring.panel = go.GetComponent<UIPanel>();
		spring.target = pos;
		spring.strength = strength;
		spring.enabled = true;
		return spring;
	}

	/// <summary>Puts the panel at the position at once, ending a running spring.</summary>
	public static void Immediate(GameObject go, Vector3 pos) {
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if(spring != null) {
			spring.enabled = false;
		}
		Move(go.transform, go.GetComponent<UIPanel>(), pos);
	}

	void Update() {
		Vector3 current = transform.localPosition;
		Vector3 next = Vector3.Lerp(current, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if((next - target).sqrMagnitude < 0.0001f) {
			next = target;
			enabled = false;
		}
		Move(transform, panel, next);
	}

	/// <summary>The clip offset moves against the panel, so the clipped area stays in place.</summary>
	private static void Move(Transform t, UIPanel panel, Vector3 pos) {
		Vector3 delta = pos - t.localPosition;
		t.localPosition = pos;
		if(panel != null) {
			panel.clipOffset = new Vector2(panel.clipOffset.x - delta.x, panel.clipOffset.y - delta.y);
		}
	}
}
