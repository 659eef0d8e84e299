// Stand-in for NGUI's UIGrid (NGUI UI library): Reposition lays the active children out in cells, in name order.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells a line holds before the next line starts; 0 keeps one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Places each active child in the next cell: along x then down in lines for Horizontal, down
	/// then along x for Vertical.
	/// </summary>
	public void Reposition() {
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform) {
			if(child.gameObject.activeSelf) {
				children.Add(child);
			}
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach(Transform child in children) {
			float depth = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			if(++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				y++;
			}
		}
	}
}
