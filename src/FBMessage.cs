using System;
using UnityEngine;

/// <summary>
/// A social message text, set up in the inspector under an id; the text is a format string.
/// </summary>
[Serializable]
public class FBMessage
{
	[SerializeField]
	private string id = string.Empty;

	[SerializeField]
	private string message = string.Empty;

	public string ID { get { return id; } }

	/// <summary>
	/// The localized text under the id, or the inspector text when there is none.
	/// </summary>
	public string LocalizedMessage { get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/FacebookManager", "FacebookManager", id, message); } }
}
