/*
 * Pluralizes a noun by trying the irregular patterns, then the general rules, and applying the
 * first that matches; a count of one or an empty noun comes back unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// Turns an English noun into its plural with the first rule that matches it; a count of one
/// keeps the singular.
/// </summary>
public static class Pluralizer {
	/// <summary>
	/// Tried first, so "mouse" becomes "mice" rather than "mouses".
	/// </summary>
	private static readonly List<Plural> irregulars = new List<Plural> {
		new Plural("^(child)$", "$1ren"),
		new Plural("^(person)$", "people"),
		new Plural("^(m|l)ouse$", "$1ice"),
		new Plural("^(fish|sheep|deer|series|species)$", "$1"),
		new Plural("(f)oot$", "$1eet"),
		new Plural("(t)ooth$", "$1eeth"),
	};

	/// <summary>
	/// Order matters: "quiz" needs its own rule before the s/z rule.
	/// </summary>
	private static readonly List<Plural> rules = new List<Plural> {
		new Plural("(quiz)$", "$1zes"),
		new Plural("(matr|vert|ind)(ix|ex)$", "$1ices"),
		new Plural("(x|ch|ss|sh|s|z)$", "$1es"),
		new Plural("([^aeiouy])y$", "$1ies"),
		new Plural("(?:([^f])fe|([lr])f)$", "$1$2ves"),
		new Plural("(buffal|tomat|potat|her)o$", "$1oes"),
		new Plural("$", "s"),
	};

	public static string Pluralize(int count, string singular) {
		// Zero and negative counts still pluralize.
		if(count == 1 || string.IsNullOrEmpty(singular)) {
			return singular;
		}
		foreach(List<Plural> list in new[] { irregulars, rules }) {
			foreach(Plural plural in list) {
				// Example: "city" matches the consonant-y rule, giving "cities".
				if(plural.FindPattern.IsMatch(singular)) {
					return plural.FindPattern.Replace(singular, plural.ReplacePattern);
				}
			}
		}
		return singular;
	}
}
