/*
 * Holds the localization setup and the active language, and resolves localized strings from a
 * LocalizationFolder tree. The chosen language is saved as its enum integer. On Initialize or
 * UpdateLanguage the tree reloads its objects from 'Data/Localization/<language>', for example
 * 'Data/Localization/German'. Lookups split a slash-separated path into folder names before
 * walking down the tree.
 */
using UnityEngine;

using System.Collections.Generic;

public class LocalizationManager : Manager<LocalizationManager> {
	public enum Languages {
		English_US,
		German,
		Dutch,
		Spanish,
		French,
		Italian,
		Portuguese,
		Chinese,
		Russian,
		Greek,
		Turkish
	}
	[SerializeField]
	private LocalizationFolder localizationFolder = new LocalizationFolder("Localization");
	public LocalizationFolder LocalizationFolder { get { return localizationFolder; } }
	[SerializeField]
	private List<LocalizationLanguage> localizationLanguages = new List<LocalizationLanguage>();
	public List<LocalizationLanguage> LocalizationLanguages { get { return localizationLanguages; } }
	[SerializeField]
	private int selectedLocalizationLanguage = 0;
	public int SelectedLocalizationLanguage { get { return selectedLocalizationLanguage; } set { selectedLocalizationLanguage = value; } }
	[SerializeField]
	private bool importAfterExport = true;
	public bool ImportAfterExport { get { return importAfterExport; } set { importAfterExport = value; } }
	private string[] localizationLanguageNames;
	/// <summary>
	/// Reuses the cached array while its length still matches the list, but rewrites every entry on
	/// each read.
	/// </summary>
	public string[] LocalizationLanguageNames {
		get {
			if(localizationLanguageNames == null || localizationLanguageNames.Length != localizationLanguages.Count) {
				localizationLanguageNames = new string[localizationLanguages.Count];
			}
			for(int i=0; i<localizationLanguages.Count; i++) {
				localizationLanguageNames[i] = localizationLanguages[i].Language.ToString();
			}
			return localizationLanguageNames;
		}
	}
	private Languages language;
	public Languages Language { get { return language; } set { language = value; } }
	/// <summary>
	/// Indexes localizationLanguages by the enum value, so the list must be ordered like Languages.
	/// </summary>
	public string LanguageName { get { return localizationLanguages[(int)language].DisplayName; } }
	private int activeLanguages = 1;
	public int ActiveLanguages { get { return activeLanguages; } }

	private List<LocalizedObject> activeLocalizedObjects = new List<LocalizedObject>();
	public List<LocalizedObject> ActiveLocalizedObjects { get { return activeLocalizedObjects; } }

	/// <summary>
	/// A language choice is offered only when more than one language is enabled.
	/// </summary>
	public bool LanguageSelectEnabled { get { return activeLanguages > 1; } }

	public override void Initialize() {
		base.Initialize();

		activeLanguages = localizationLanguages.FindAll(l => l.IsEnabled).Count;

		localizationFolder.Initialize();

		// The saved integer is cast straight to Languages, so a stored 0 means English_US.
		language = (Languages)HandleData.GetInt("Language");
		UpdateLocalizationObjects(language);
	}

	public LocalizationFile AddLocalizationFile(List<string> folders, string fileName) {
		return localizationFolder.AddLocalizationFile(folders, fileName);
	}

	public void UpdateLocalizationObjects(Languages language) {
		localizationFolder.UpdateLocalizationObjects(string.Format("Data/Localization/{0}", language));
	}

	public void UpdateLanguage(Languages _language) {
		language = _language;
		HandleData.SetInt("Language", (int)language);
		UpdateLocalizationObjects(language);
	}

	/// <summary>
	/// A path such as 'UI/Menus' becomes the folder list UI, Menus.
	/// </summary>
	public LocalizationFile FindLocalizationFile(string folderPath, string fileName) {
		List<string> folders = new List<string>(folderPath.Split('/'));
		return localizationFolder.FindLocalizationFile(folders, fileName);
	}

	public LocalizationFolder FindLocalizationFolder(string folderPath) {
		List<string> folders = new List<string>(folderPath.Split('/'));
		return localizationFolder.FindLocalizationFolder(folders);
	}

	/// <summary>
	/// Starts from an empty array, which the folder search fills through ref.
	/// </summary>
	public string[] FindLocalizationFilePath(string spreadsheetId) {
		string[] result = new string[] { };
		localizationFolder.FindLocalizationFilePath(spreadsheetId, ref result);
		return result;
	}

	/// <summary>
	/// English with a non-empty default returns the default without any lookup. Otherwise a missing
	/// file or an empty entry also falls back to defaultText.
	/// </summary>
	public string FindLocalizedObject(string folderPath, string fileName, string objectName, string defaultText = "") {
		if(language == Languages.English_US && !string.IsNullOrEmpty(defaultText)) {
			return defaultText;
		}

		LocalizationFile localizationFile = FindLocalizationFile(folderPath, fileName);
		string localizedText = localizationFile != null ? localizationFile.Objects.Get(objectName) : string.Empty;
		return string.IsNullOrEmpty(localizedText) ? defaultText : localizedText;
	}
}
