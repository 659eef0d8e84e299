/*
 * Runs the game as separate processes on one prefs file to check its save slots. The first run
 * fills the first slot, the second picks slot 2 from the start popup and plays a new game there,
 * and the third deletes slot 1 through its confirmation popup and loads slot 2. Assertions read
 * the printed log and the keys of the file's "strings" table.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

public class SaveSlotTests {
	private const string Slots = "UI Root/SaveGamePopup/PopupPanel/Content/";
	/// <summary>
	/// Loads to the island, taps the same point NewGameAfterIntro taps to end the intro, then
	/// quits, which writes the save.
	/// </summary>
	private const string ToIslandAndEndIntro = "click LoadingBarButton\nframes 900\ntap 833.4 330.1\nframes 600\nquit\n";

	[Fact]
	public void ASecondSlotIsMadeChosenAtTheStartAndLoadedAndTheFirstIsDeleted() {
		string prefs = StartGameTests.TempPrefs();
		StartGameTests.Run(prefs, "frames 300\n" + ToIslandAndEndIntro);

		string second = StartGameTests.Run(prefs, "frames 300\nclick " + Slots + "SaveFile2/SaveFileButton\nframes 300\n" + ToIslandAndEndIntro);
		// The game in slot 2 is new: one session, and the first slot's record is still kept beside
		// it.
		Assert.Contains("Save: SaveData2, sessions: 1, first session: True", second);
		Assert.True(Strings(prefs).TryGetProperty("SaveData", out _));

		// The delete needs its confirm button in DeleteSaveGamePopup before slot 2 is chosen.
		string third = StartGameTests.Run(prefs, "frames 300\nclick " + Slots + "SaveFile1/DeleteButton\nframes 5\nclick UI Root/DeleteSaveGamePopup/PopupPanel/Content/DeleteButton\nframes 5\n" +
			"click " + Slots + "SaveFile2/SaveFileButton\nframes 300\nclick LoadingBarButton\nframes 300\nquit\n");
		Assert.Contains("Save: SaveData2, sessions: 2, first session: False", third);
		Assert.False(Strings(prefs).TryGetProperty("SaveData", out _));
		Assert.True(Strings(prefs).TryGetProperty("SaveData2", out _));
	}

	/// <summary>
	/// Clone gives an element that does not depend on the parsed document.
	/// </summary>
	private static JsonElement Strings(string prefs) {
		return JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("strings").Clone();
	}

}
