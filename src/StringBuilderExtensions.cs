/*
 * Extension helpers for building delimited id strings in a StringBuilder and testing whether it
 * holds text.
 */
using UnityEngine;
using System.Text;

public static class StringBuilderExtensions
{
	public static void Clear(this StringBuilder builder)
	{
		builder.Remove(0, builder.Length);
	}

	/// <summary>
	/// When the builder already has text, a newline goes first. Then the id and the separator are
	/// appended: starting empty, AppendID("a") then AppendID("b") gives "a|\nb|".
	/// </summary>
	public static void AppendID(this StringBuilder builder, string id, string seperator = "|")
	{
		if (builder.Length > 0)
		{
			builder.Seperate();
		}

		builder.AppendRange(new string[]{id, seperator});
	}

	public static void AppendRange(this StringBuilder builder, params string[] value)
	{
		foreach (string part in value)
		{
			builder.Append(part);
		}
	}

	public static void Seperate(this StringBuilder builder, string seperator = "\n")
	{
		builder.Append(seperator);
	}

	public static bool IsFilled(this StringBuilder builder)
	{
		// A null builder counts as not filled.
		return builder == null ? false : builder.Length > 0;
	}

	public static bool IsNullOrEmpty(this StringBuilder builder)
	{
		return builder == null || builder.Length.IsNeutral();
	}
}
