using UnityEngine;

/// <summary>
/// The line of a stock market's price graph. The graph mesh is a strip of two vertices a point
/// (bottom, then top), LINE_WIDTH apart, so the newest point's height is that of the second to
/// last vertex.
/// </summary>
public class StockGraphVisual : MonoBehaviour
{
	/// <summary>
	/// The thickness of the graph line, in the graph's local units.
	/// </summary>
	public const float LINE_WIDTH = 0.02f;
}
