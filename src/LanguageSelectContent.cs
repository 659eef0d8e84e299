/*
 * Builds one button per enabled localization language under the LanguageTable child, then marks
 * the current language. Initialize creates the buttons once, and each Enable sets the matching
 * button to Pressed and the others to Default before repositioning the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageSelectContent : UIObject {
	[SerializeField]
	private GameObject languageButtonPrefab;
	private UITable languageTable;

	private List<LanguageButton> languageButtons = new List<LanguageButton>();

	//Initialization
	protected override void Initialize() {
		base.Initialize();
		base.InitializeBase();

		Transform table = CachedTransform.FindChild("LanguageTable");

		languageTable = table.GetComponent<UITable>();

		List<LocalizationLanguage> languages = Manager<LocalizationManager>.Instance.LocalizationLanguages.FindAll(delegate(LocalizationLanguage l) { return l.IsEnabled; });

		InitializeObjects(languageButtons, languages.Count, languageButtonPrefab, table);
		// Buttons and the filtered language list share indices, so button i gets language i;
		// IndexOf scans the button list for each button.
		languageButtons.ForEach(delegate(LanguageButton b) { b.Language = languages[languageButtons.IndexOf(b)].Language; });
		languageTable.Reposition();
	}

	public override void Enable() {
		base.Enable();

		//Language Selection
		languageButtons.HandleAction(delegate(LanguageButton b) { b.UpdateState(b.Language == Manager<LocalizationManager>.Instance.Language ? Button.States.Pressed : Button.States.Default); });

		//Table
		languageTable.Reposition();
	}
}
