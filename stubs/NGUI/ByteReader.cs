// Stand-in for NGUI's ByteReader (NGUI UI library): reads a text asset's lines, here the "KEY = text" lines of a localization file.
using System.Collections.Generic;
using UnityEngine;

public class ByteReader {
	private readonly string[] lines;
	private int offset;

	public ByteReader(TextAsset asset) {
		string text = asset.text;
		if(text.Length > 0 && text[0] == '\uFEFF') {
			text = text.Substring(1);
		}
		lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	/// <summary>
	/// Each line "KEY = text" gives one entry (a later line replaces an earlier key); "\n" in the
	/// text becomes a line break. Empty lines, lines without "=" and "//" comments are skipped.
	/// </summary>
	public Dictionary<string, string> ReadDictionary() {
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		for(; offset < lines.Length; offset++) {
			string line = lines[offset];
			if(line.TrimStart().StartsWith("//")) {
				continue;
			}
			int split = line.IndexOf('=');
			if(split <= 0) {
				continue;
			}
			string key = line.Substring(0, split).Trim();
			if(key.Length > 0) {
				dictionary[key] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			}
		}
		return dictionary;
	}
}
