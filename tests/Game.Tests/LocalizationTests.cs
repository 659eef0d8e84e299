using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LocalizationTests {
	/// <summary>
	/// Each language that Settings offers reads the same screen labels as English (a screen's file missing in a
	/// language leaves its labels on their keys), and has a text for every key of the English files.
	/// </summary>
	[Fact]
	public void EveryLanguageSettingsOffersHasEachScreensFileAndATextForEveryEnglishKey() {
		Dictionary<LocalizationManager.Languages, string[]> read = new Dictionary<LocalizationManager.Languages, string[]>();
		PlayerPrefs.FilePath = null;
		Scene.Load();
		LocalizationManager.Languages[] languages = Manager<LocalizationManager>.Instance.LocalizationLanguages.Where(l => l.IsEnabled).Select(l => l.Language).ToArray();
		Assert.Contains(LocalizationManager.Languages.German, languages);
		foreach(LocalizationManager.Languages language in languages) {
			// A new game in the language, as after choosing it in Settings, so every file is first read from its folder.
			PlayerPrefs.FilePath = StartGameTests.TempPrefs();
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt(HandleData.LANGUAGE_ID, (int)language);
			PlayerPrefs.Save();
			StartGameTests.NewGameAfterIntro(PlayerPrefs.FilePath);
			Assert.Equal(GameManager.GameState.INGAME, Manager<GameManager>.Instance.CurrentGameState);
			read[language] = GameObject.Find("UI Root").GetComponentsInChildren<LocalizedObject>(true)
				.Where(l => l.GetString(l.ObjectName) != l.ObjectName).Select(l => StartGameTests.PathOf(l.transform) + " " + l.ObjectName).ToArray();
		}
		foreach(LocalizationManager.Languages language in languages) {
			Assert.Empty(read[LocalizationManager.Languages.English_US].Except(read[language]));
			Assert.Empty(read[language].Except(read[LocalizationManager.Languages.English_US]));
		}

		string english = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Localization", LocalizationManager.Languages.English_US.ToString());
		List<string> missing = new List<string>();
		foreach(string file in Directory.GetFiles(english, "*.txt", SearchOption.AllDirectories)) {
			string folder = Path.GetRelativePath(english, Path.GetDirectoryName(file)).Replace('\\', '/');
			LocalizationFile englishFile = Read(LocalizationManager.Languages.English_US, folder, Path.GetFileNameWithoutExtension(file));
			Assert.NotEmpty(englishFile.Objects);
			foreach(LocalizationManager.Languages language in languages) {
				LocalizationFile translated = Read(language, folder, englishFile.FileName);
				missing.AddRange(englishFile.Objects.Keys.Where(k => string.IsNullOrEmpty(translated.Objects.GetValueOrDefault(k))).Select(k => language + "/" + folder + "/" + englishFile.FileName + " " + k));
			}
		}
		Assert.Empty(missing);
	}

	/// <summary>The file as the game's reader loads it for the language.</summary>
	private static LocalizationFile Read(LocalizationManager.Languages language, string folder, string name) {
		LocalizationFile file = new LocalizationFile(name);
		file.UpdateLocalizationObjects(string.Format("Data/Localization/{0}/{1}", language, folder));
		return file;
	}
}
