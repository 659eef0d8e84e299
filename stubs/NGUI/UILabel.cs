// Stand-in for NGUI's UILabel (NGUI UI library): the label's text, as data; its printed size comes from a fixed glyph size, as no font is drawn.
using UnityEngine;

public class UILabel : UIWidget {
	/// <summary>The stand-in's glyph size in interface units.</summary>
	private const float GlyphWidth = 10f, LineHeight = 20f;

	public string text = string.Empty;

	/// <summary>The size of the text as printed: the longest line by the number of lines.</summary>
	public Vector2 printedSize {
		get {
			if(string.IsNullOrEmpty(text)) {
				return Vector2.zero;
			}
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach(string line in lines) {
				longest = Mathf.Max(longest, line.Length);
			}
			return new Vector2(longest * GlyphWidth, lines.Length * LineHeight);
		}
	}
}
