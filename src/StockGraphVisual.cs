using UnityEngine;

/// <summary>
/// The line of a stock market's price graph. The graph mesh is a strip of two vertices a point
/// (bottom, then top), LINE_WIDTH apart, so the newest point's height is that of the second to
/// last vertex.
/// </summary>
public class StockGraphVisual : MonoBehaviour
{
	#region Inspector Variables

	/// <summary>
	/// The thickness of the graph line, in the graph's local units.
	/// </summary>
	public const float LINE_WIDTH = 0.02f;

	/// <summary>
	/// The values shown: the newest and the ones before it, one for each step of the market.
	/// </summary>
	[SerializeField]
	private int points = 24;

	[SerializeField]
	private float width = 1f;

	/// <summary>
	/// The height of the market's value range, from its minimum to its maximum.
	/// </summary>
	[SerializeField]
	private float height = 1f;

	#endregion

	#region Drawing

	/// <summary>
	/// Draws the market's last values, the oldest on the left and the newest on the right, each at
	/// its height in the market's range.
	/// </summary>
	public void UpdateGraph(StockMarket market)
	{
		Vector3[] vertices = new Vector3[points * 2];
		int[] triangles = new int[(points - 1) * 6];

		for (int i = 0; i < points; i++)
		{
			float x = width * i / (points - 1);
			float y = height * (market.GetValue(points - 1 - i) - market.MinValue) / Mathf.Max(1, market.MaxValue - market.MinValue);

			vertices[i * 2] = new Vector3(x, y, 0f);
			vertices[i * 2 + 1] = new Vector3(x, y + LINE_WIDTH, 0f);

			if (i > 0)
			{
				int t = (i - 1) * 6, v = (i - 1) * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 1;
				triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 3;
				triangles[t + 5] = v + 2;
			}
		}

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = vertices;
		mesh.triangles = triangles;
	}

	#endregion
}
