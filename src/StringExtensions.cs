/*
 * String extensions for HMAC-SHA1 hashing, label word wrapping, and filling bracketed tokens in
 * quest, challenge, starter-pack and NPC text. They also escape characters, test messages and
 * decode URL queries. The Process methods each replace their own tokens first and then call
 * ProcessNPCs, which lazily builds a shared cache of NPC name tokens on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;
using System.Linq;


public static class StringExtensions
{
    /// <summary>
    /// One key shared by every call to ToHashedString, built from the ASCII bytes of a fixed
    /// string.
    /// </summary>
    private static byte[] signatureKey = Encoding.ASCII.GetBytes("YOUR_SIGNATURE_KEY");

    public static string ToHashedString(this string mString)
    {
        return HMACSHA1(Encoding.UTF8.GetBytes(mString), signatureKey);
    }

    // Hashing Method
    private static string HMACSHA1(byte[] input, byte[] key)
    {
        HMACSHA1 myhmacsha1 = new HMACSHA1(key);
        MemoryStream stream = new MemoryStream(input);

        byte[] byteArray = myhmacsha1.ComputeHash(stream);
        // BitConverter writes bytes as dash-separated uppercase hex, so {0xAB, 0x01} becomes
        // "AB-01" and ends as "ab01".
        return BitConverter.ToString(byteArray).Replace("-", string.Empty).ToLower();
    }

	/// <summary>
	/// Returns if the string starts with a vowel, more specifically a,e,i,o,u
	/// </summary>
	/// <returns><c>true</c>, if with vowel was started, <c>false</c> otherwise.</returns>
	/// <param name="mString">M string.</param>
	public static bool StartsWithVowel(this string mString)
	{
		// Empty or null strings return false instead of indexing past the end.
		return !string.IsNullOrEmpty(mString) && mString[0].IsVowel();
	}
	
	/// <returns>The wrap.</returns>
	/// <param name="mString">M string.</param>
	/// <param name="label">Label.</param>
	public static string WordWrap(this string mString, UILabel label)
	{
		if (string.IsNullOrEmpty(mString))
		{
			return string.Empty;
		}

		var str = mString;
		string newstr = string.Empty;
		int i = 0;

		// Copies one character at a time. At each whitespace it tests whether the text so far plus
		// that space and the next word still fits in the label.
		while (i < str.Length)
		{
			newstr = newstr + str[i];
			i++;

			if (i != str.Length && char.IsWhiteSpace(str[i])) {
				// Word reads from just after the whitespace up to the next whitespace or the end
				// of the string.
				if (!label.FitsInLabel(newstr + (str[i] + Word(str, i + 1)))) {
					newstr = newstr + "\n";
					// When the next word does not fit, a newline is appended and the index skips
					// the whitespace, so the newline takes the place of the space.
					i++;
				}
			}
		}

		return newstr;
	}

	/// <returns>The word.</returns>
	/// <param name="mString">M string.</param>
	/// <param name="startIndex">Start index.</param>
	public static string Word(this string mString, int startIndex)
	{
		if (string.IsNullOrEmpty(mString))
		{
			return string.Empty;
		}

		int spaces = 0;
		// Counts consecutive non-whitespace characters from startIndex, so Word("go far", 3)
		// returns "far". A startIndex equal to the length yields an empty string.
		while (startIndex + spaces < mString.Length && !char.IsWhiteSpace(mString[startIndex + spaces]))
		{
			spaces++;
		}
		
		return mString.Substring(startIndex, spaces);
	}
	
	/// <summary>
	/// Filled on the first ProcessNPCs call and reused for the rest of the run, along with the map
	/// from each name to its bracketed token.
	/// </summary>
	private static string[] npcNames = null;
	private static Dictionary<string, string> formattedNPCNames = new Dictionary<string, string>();
	public static string ProcessNPCs(this string mString)
	{
		if (string.IsNullOrEmpty(mString))
		{
			return string.Empty;
		}

		if (npcNames == null)
		{
			npcNames = System.Enum.GetNames(typeof(NPC.NPCType));
			
			foreach (var name in npcNames)
			{
				// Each name maps to its token form, for example a name X becomes "[X]".
				formattedNPCNames.Add(name, string.Format("[{0}]", name));
			}
		}
		
		foreach (var name in npcNames)
		{
			// The live NPC from the game manager is preferred. The resource entry is only a
			// fallback when none is found.
			var npc = Manager<GameManager>.Instance.GetNPC(name);
			
			if (npc == null && GameResources.NPCs.Objects.ContainsKey(name))
			{
				npc = GameResources.NPCs.Objects[name].Component;
			}

			// The check looks for the bare name, but only the bracketed token is replaced, with
			// the NPC's localized display name.
			if (npc != null && mString.Contains(name))
			{
				mString = mString.Replace(formattedNPCNames[name], npc.LocalizedDisplayName);
			}
		}

		return mString;
	}

	public static string ProcessDynamicQuest(this string mString, DynamicQuest dynamicQuest)
	{
		if (string.IsNullOrEmpty(mString))
		{
			return string.Empty;
		}

		if (dynamicQuest != null)
		{
			// The amount comes from the first objective of the quest, and it chooses between the
			// singular target id (amount 1) and the plural.
			int amount = dynamicQuest.Quest.Objectives[0].Amount;
			string idPlural = amount == 1 ? dynamicQuest.Objectives[0].TargetID() : dynamicQuest.Objectives[0].TargetPlural();
			mString = mString.Replace("[id]", idPlural);
			mString = mString.Replace("[id_plural]", dynamicQuest.Objectives[0].TargetPlural());
			// An empty id stays empty. Otherwise, an amount of 1 gives "an" or "a" by the id's
			// lowercased first letter, as in "an apple", and any other amount gives "some"
			// followed by the plural.
			mString = mString.Replace("[prefix_id]", string.IsNullOrEmpty(idPlural) ? idPlural : (amount == 1 ? (idPlural.ToLower()[0].IsVowel() ? "an " : "a ") : "some ") + idPlural);
			mString = mString.Replace("[amount_id]", amount.ToWord() + " " + idPlural);
			mString = mString.Replace("[amount]", amount.ToWord());
			mString = mString.Replace("[target]", dynamicQuest.Objectives[0].TargetNPC());
		}
		
		mString = mString.ProcessNPCs();
		
		// Upper-cases only the first character, and strings shorter than two characters are left
		// as they are.
		if (!string.IsNullOrEmpty(mString) && mString.Length >= 2)
		{
			mString = mString[0].ToString().ToUpper() + mString.Substring(1);
		}
		
		
		return mString;
	}

	public static string ProcessDailyChallengeObjective(this string mString, DailyChallengeObjective dailyChallengeObjective)
	{
		int amount = dailyChallengeObjective.RequiredAmount;
		string idPlural = amount == 1 ? dailyChallengeObjective.TargetId : dailyChallengeObjective.TargetPlural;
		mString = mString.Replace("[id]", idPlural);
		// "[amount_word]" gets the ToWord form and "[amount]" gets the digits, so an amount of 3
		// fills "[amount]" with "3".
		mString = mString.Replace("[amount_word]", amount.ToWord());
		mString = mString.Replace("[amount]", amount.ToString());
		mString = mString.Replace("[amount_id]", string.Format("{0} {1}", amount.ToWord(), idPlural));

		mString = mString.ProcessNPCs();

		if (!string.IsNullOrEmpty(mString) && mString.Length >= 2)
		{
			mString = mString[0].ToString().ToUpper() + mString.Substring(1);
		}


		return mString;
	}

	public static string ProcessStarterPack(this string mString, StarterPack starterPack)
	{
		if (string.IsNullOrEmpty(mString))
		{
			return string.Empty;
		}
		
		// Only store packs fill the price and duration tokens. FormatTime receives Duration * 60,
		// so 90 becomes 5400.
		if (starterPack.PackType == StarterPack.PackTypes.Store)
		{
			// Prices come from the current and previous purchase tiers.
			mString = mString.Replace("[currentTier]", starterPack.CurrentPurchase.Price);
			mString = mString.Replace("[previousTier]", starterPack.PreviousPurchase.Price);
			mString = mString.Replace("[duration]", (starterPack.Duration * 60).FormatTime());
		}
		
		mString = mString.ProcessNPCs();
		
		return mString;
	}

	public static string Pluralize(this string singular, int count = 2)
	{
		// A default count of 2 asks the pluralizer for the plural form.
		return Pluralizer.Pluralize(count, singular);
	}

	public static bool IsValidMessage(this string mString)
	{
		// Every whitespace character, line breaks included, is removed, so a message of only
		// spaces and newlines is tested with length zero.
		string trimmed = System.Text.RegularExpressions.Regex.Replace(mString, @"\s|\r|\n", string.Empty, System.Text.RegularExpressions.RegexOptions.Multiline);
		return trimmed.Length.IsPositive();
	}

	public static string EscapeString(this string value)
	{
		StringBuilder builder = new StringBuilder(value.Length);
		// Forward slashes, backslashes and double quotes each get a backslash in front, so a"b
		// becomes a\"b and a\b becomes a\\b. All other characters pass through as they are.
		foreach (char look in value)
		{
			switch (look)
			{
				case '/':
				builder.AppendFormat("{0}{1}", '\\', look);
				break;
				
				case '\\':
				builder.AppendFormat("{0}{0}", '\\');
				break;
				case '\"':
				builder.AppendFormat("{0}{1}", '\\', look);
				break;
				
				default:
				builder.Append(look);
				break;
			}
		}
		
		return builder.ToString();
	}

	/// <summary>
	/// Decodes all parameters for a passed in url
	/// </summary>
	/// <param name='url'>
	/// The full url to decode parameters from
	/// </param>
	public static Dictionary<string, string> DecodeQueryParameters(this string url)
	{
		// The Uri constructor needs an absolute URI. Values keep any further '=' characters
		// ("a=b=c" gives a → "b=c") and a bare key maps to an empty string. A repeated key makes
		// ToDictionary throw.
		var uri = new Uri(url);

		// get the query portion of the Uri
		if (uri.Query.Length == 0)
		{
			return new Dictionary<string, string>();
		}

		// select all the key value pairs, splitting them by both & and ;
		// ?key1=value1&key2=value with space
		return uri.Query
			.TrimStart(new [] { '?' })
				.Split(new [] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(kvp => kvp.Split(new [] { '=' },StringSplitOptions.RemoveEmptyEntries))
				.ToDictionary(kvp => kvp[0],
				              kvp => kvp.Length > 2 ? String.Join("=", kvp, 1, kvp.Length - 1)
				              						: kvp.Length > 1 ? kvp[1] : string.Empty); // key1 - value1, key2 - value with space
	}

	/// <summary>
	/// Unescapes a string that has been encoded with Uri.EscapeDataString until no further unescaping can occur
	/// </summary>
	/// <param name='url'>
	/// URL.
	/// </param>
	public static string DecodeUrlString(this string url)
	{
		string newUrl;
		// Unescapes repeatedly until a pass changes nothing, so "%2541" becomes "%41" and then
		// "A". A string with no escapes makes no loop pass and comes back unchanged.
		while((newUrl = Uri.UnescapeDataString(url)) != url)
		{
			url = newUrl;
		}

		return newUrl;
	}
}
