using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lines up the active children of this object from left to right, with spacing between them,
/// and centres the row on this object. Called after a label in the row changed its text, since
/// the row's width follows the text.
/// </summary>
public class CenterContent : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private float spacing = 4.0f;

	#endregion

	#region Public Methods

	public void Center()
	{
		// Children keep their order on screen: the leftmost stays first.
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));

		float totalWidth = spacing * (children.Count - 1).Min(0);
		List<float> widths = new List<float>();
		foreach (Transform child in children)
		{
			widths.Add(GetWidth(child));
			totalWidth += widths[widths.Count - 1];
		}

		// For example two children of 40 and 60 with a spacing of 4 span 104, so the first starts
		// at -52 and the second at -8.
		float left = -totalWidth * 0.5f;
		for (int i = 0; i < children.Count; i++)
		{
			UIWidget widget = children[i].GetComponent<UIWidget>();
			float pivot = widget != null ? widget.pivotOffset.x : 0.5f;
			Vector3 position = children[i].localPosition;
			position.x = left + widths[i] * pivot;
			children[i].localPosition = position;
			left += widths[i] + spacing;
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// A child without a widget of its own takes no room.
	/// </summary>
	private float GetWidth(Transform child)
	{
		UIWidget widget = child.GetComponent<UIWidget>();
		return widget != null ? widget.width * Mathf.Abs(child.localScale.x) : 0.0f;
	}

	#endregion
}
