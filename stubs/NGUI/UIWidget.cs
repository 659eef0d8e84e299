// Stand-in for NGUI's UIWidget (NGUI UI library): a widget's colour, size and pivot, as data, with its corners worked out from them; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	private Transform mTrans;

	public Transform cachedTransform {
		get {
			if(mTrans == null) {
				mTrans = transform;
			}
			return mTrans;
		}
	}

	/// <summary>The pivot as a share of the size, from the bottom-left corner (0, 0) to the top-right (1, 1).</summary>
	public Vector2 pivotOffset {
		get {
			float x = pivot == Pivot.TopLeft || pivot == Pivot.Left || pivot == Pivot.BottomLeft ? 0f : pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight ? 1f : 0.5f;
			float y = pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight ? 0f : pivot == Pivot.TopLeft || pivot == Pivot.Top || pivot == Pivot.TopRight ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	/// <summary>The corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners {
		get {
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * width;
			float y0 = -offset.y * height;
			float x1 = x0 + width;
			float y1 = y0 + height;
			return new Vector3[] {
				cachedTransform.TransformPoint(new Vector3(x0, y0, 0f)),
				cachedTransform.TransformPoint(new Vector3(x0, y1, 0f)),
				cachedTransform.TransformPoint(new Vector3(x1, y1, 0f)),
				cachedTransform.TransformPoint(new Vector3(x1, y0, 0f))
			};
		}
	}
}
