/*
 * Masks configured words in chat text with a replacement string. Initialize compiles the words
 * into two case-insensitive regexes: one for whole-word entries and one for entries that also
 * match inside other words. Process applies the partial one and then the whole-word one, skipping
 * either when no entry of that kind exists. Before Initialize, Process returns text unchanged and
 * ContainsBadLanguage returns false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[Serializable]
public class WordFilter : BaseClass {
	#region Member Variables
	[SerializeField]
	private int numberOfWords = 1;
	[SerializeField]
	private List<FilteredWord> filteredWords = new List<FilteredWord>();
	[SerializeField]
	private string replacementText = "****";

	private Regex fullFilterRegex = null;
	private Regex partialFilterRegex = null;
	#endregion
	
	#region Methods
	public override void Initialize() {
		base.Initialize();

		List<string> fullMatches = new List<string>();
		List<string> partialMatches = new List<string>();

		foreach (FilteredWord filteredWord in filteredWords) {
			// Each letter is escaped and the letters are joined with optional whitespace, so "bad"
			// also matches "b a d" and "B  A D".
			string pattern = string.Join(@"\s*", GetLetters(filteredWord.Word));
			
			if (filteredWord.PartialMatch) {
				partialMatches.Add(pattern);
			}
			else {
				fullMatches.Add(pattern);
			}
		}

		if (fullMatches.IsFilled()) {
			// Word boundaries around the whole alternation stop whole-word entries from matching
			// inside longer words.
			fullFilterRegex = new Regex(string.Format(@"\b({0})\b", string.Join("|", fullMatches.ToArray())), RegexOptions.IgnoreCase);
		}
		if (partialMatches.IsFilled()) {
			partialFilterRegex = new Regex(string.Format(@"({0})", string.Join("|", partialMatches.ToArray())), RegexOptions.IgnoreCase);
		}
	}
	
	private string[] GetLetters (string word) {
		var characters = word.ToCharArray();
		var letters = new string[characters.Length];

		for (int i = 0; i < characters.Length; i++) {
			letters[i] = Regex.Escape(characters[i].ToString());
		}

		return letters;
	}

	public string Process (string text) {
		text = Filter(text, partialFilterRegex);
		text = Filter(text, fullFilterRegex);
		return text;
	}
	
	public bool ContainsBadLanguage (string text) {
		return (partialFilterRegex != null && partialFilterRegex.IsMatch(text)) || (fullFilterRegex != null && fullFilterRegex.IsMatch(text));
	}
	
	private string Filter (string text, Regex regex) {
		if (regex == null) {
			return text;
		}

		// Each match, including any spaces it spans, is replaced by the same replacement text
		// whatever its length.
		text = regex.Replace(text, (Match match) => {
			return replacementText;
		});
		
		return text;
	}
	#endregion
}
