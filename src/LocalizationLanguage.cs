using System;
using UnityEngine;

/// <summary>
/// One language the player can pick: its enum value, the name shown in the language list, and
/// whether it is offered.
/// </summary>
[Serializable]
public class LocalizationLanguage
{
	#region Member Variables
	[SerializeField]
	private LocalizationManager.Languages language = LocalizationManager.Languages.English_US;

	[SerializeField]
	private string displayName = string.Empty;

	[SerializeField]
	private bool isEnabled = true;
	#endregion

	#region Member Properties
	public LocalizationManager.Languages Language {
		get { return language; }
	}

	public string DisplayName {
		get { return displayName; }
	}

	public bool IsEnabled {
		get { return isEnabled; }
	}
	#endregion
}
