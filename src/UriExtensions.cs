/*
 * Extracts query parameters from a URI's path and query into a string dictionary using a regular
 * expression.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public static class UriExtensions 
{
	/// <summary>
	/// Keys are word characters after '?', '|' or '&amp;'. Values run until a '?', '|', '^' or
	/// '&amp;', so "/p?a=1&amp;b=2" gives a → 1 and b → 2.
	/// </summary>
	static readonly Regex _regex = new Regex(@"[?|&](\w+)=([^?|^&]+)");

	public static Dictionary<String, String> ParseQueryString(this Uri uri)
	{
		Match match = _regex.Match(uri.PathAndQuery);
		Dictionary<String, String> paramaters = new Dictionary<String, String>();
		while (match.Success)
		{
			// A key that appears twice makes Add throw.
			paramaters.Add(match.Groups[1].Value, match.Groups[2].Value);
			match = match.NextMatch();
		}
		
		return paramaters;
	}
}
