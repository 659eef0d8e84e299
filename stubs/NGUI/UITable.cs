// Stand-in for NGUI's UITable (NGUI UI library): Reposition lays the active children out in columns and rows by their widget sizes, in name order.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour {
	/// <summary>Children a row holds; 0 keeps one row.</summary>
	public int columns = 1;
	public Vector2 padding = Vector2.zero;
	/// <summary>Set to reposition on the next frame.</summary>
	public bool repositionNow = false;

	void Update() {
		if(repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Places the children left to right and rows top to bottom; a column is as wide as its widest
	/// child and a row as high as its highest (a child's size is its UIWidget's, or none).
	/// </summary>
	public void Reposition() {
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform) {
			if(child.gameObject.activeSelf) {
				children.Add(child);
			}
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int perRow = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = (children.Count + perRow - 1) / perRow;
		float[] widths = new float[perRow];
		float[] heights = new float[rows];
		for(int i = 0; i < children.Count; i++) {
			UIWidget widget = children[i].GetComponent<UIWidget>();
			Vector2 size = widget != null ? new Vector2(widget.width, widget.height) : Vector2.zero;
			widths[i % perRow] = Mathf.Max(widths[i % perRow], size.x);
			heights[i / perRow] = Mathf.Max(heights[i / perRow], size.y);
		}

		float y = 0f;
		for(int row = 0; row < rows; row++) {
			float x = 0f;
			for(int column = 0; column < perRow && row * perRow + column < children.Count; column++) {
				Transform child = children[row * perRow + column];
				child.localPosition = new Vector3(x + padding.x, -(y + padding.y), child.localPosition.z);
				x += widths[column] + padding.x * 2f;
			}
			y += heights[row] + padding.y * 2f;
		}
	}
}
