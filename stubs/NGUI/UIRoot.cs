// Stand-in for NGUI's UIRoot (NGUI UI library): the interface's fixed design height, with the design width the game adds.
using UnityEngine;

public class UIRoot : MonoBehaviour {
	/// <summary>The interface's height in its own units, whatever the screen.</summary>
	public int manualHeight = 1536;
	/// <summary>The interface's width at the design aspect.</summary>
	public int DefaultWidth = 2048;
}
