using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class WWWFormExtensions
{
	/// <summary>
	/// Creates a form from a dictionary and adds a hashed signature.
	/// </summary>
	/// <param name="form">Form.</param>
	/// <param name="parameters">Parameters.</param>
	/// <param name="sign">If set to <c>true</c> sign.</param>
	public static WWWForm Create(this WWWForm form, Dictionary<string, object> parameters, bool sign = true)
	{
		foreach (KeyValuePair<string, object> pair in parameters)
		{
			form.AddField(pair.Key, pair.Value.ToString());
		}

		if (sign)
		{
			form.Sign ();
		}

		return form;
	}

	/// <summary>
	/// Adds a signature field hashed from the current form data
	/// </summary>
	/// <param name="form">Form.</param>
	public static void Sign(this WWWForm form)
	{
		// The signature covers only the fields added so far, so it has to be the last field added.
		form.AddField("sig", GetSignature(form.data));
	}

	private static string GetSignature(byte[] input)
	{
		// The body is lowercased before hashing, so any verifier has to lowercase it too.
		string sig = Encoding.UTF8.GetString(input).ToLower();
		return sig.ToHashedString();
	}
}
