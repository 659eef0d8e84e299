// Stand-in for NGUI's UIPanel (NGUI UI library): the panel's clip region and offset, as data; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.SoftClip;
	/// <summary>Centre x, y and size z, w of the clipped area.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;

	private Transform mTrans;

	public Transform cachedTransform {
		get {
			if(mTrans == null) {
				mTrans = transform;
			}
			return mTrans;
		}
	}

	/// <summary>
	/// Whether the area with these world corners overlaps the clipped area; without clipping
	/// everything is visible.
	/// </summary>
	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d) {
		if(clipping == UIDrawCall.Clipping.None) {
			return true;
		}
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach(Vector3 corner in new Vector3[] { a, b, c, d }) {
			Vector3 local = cachedTransform.InverseTransformPoint(corner);
			minX = Mathf.Min(minX, local.x);
			minY = Mathf.Min(minY, local.y);
			maxX = Mathf.Max(maxX, local.x);
			maxY = Mathf.Max(maxY, local.y);
		}
		float centerX = baseClipRegion.x + clipOffset.x, centerY = baseClipRegion.y + clipOffset.y;
		return maxX >= centerX - baseClipRegion.z * 0.5f && minX <= centerX + baseClipRegion.z * 0.5f && maxY >= centerY - baseClipRegion.w * 0.5f && minY <= centerY + baseClipRegion.w * 0.5f;
	}
}
