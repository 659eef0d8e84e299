// Stand-in for NGUI's NGUIText (NGUI UI library): removing NGUI's inline markup from a text.
using System.Text.RegularExpressions;

public static class NGUIText {
	private static readonly Regex Symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?c|url=[^\]]*|/url)\]");

	/// <summary>The text without colour ([rrggbb], [-]) and style ([b], [i], [u], [s], [sub], [sup], [c], [url=..]) tags.</summary>
	public static string StripSymbols(string text) {
		return text == null ? null : Symbols.Replace(text, string.Empty);
	}
}
