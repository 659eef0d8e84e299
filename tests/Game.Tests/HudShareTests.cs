/*
 * A class fixture plays a new game through its intro once by script and keeps the prefs file it
 * leaves. Each test copies that file and loads slot 1 from the copy. The test records through the
 * HUD button and its popup, stops with the same button, and checks the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>A saved game after the intro, made once by playing it; the HUD's share buttons show when it is loaded.</summary>
public class SavedIsland {
	public readonly string Prefs = StartGameTests.TempPrefs();

	public SavedIsland() {
		StartGameTests.Run(Prefs, "frames 300\nclick LoadingBarButton\nframes 900\ntap 833.4 330.1\nframes 600\nquit\n");
	}
}

public class HudShareTests : IClassFixture<SavedIsland> {
	private const string Hud = "UI Root/BaseObjectMenu/Anchor_TopRight/";
	private readonly string loadIsland;

	public HudShareTests(SavedIsland island) {
		string prefs = StartGameTests.TempPrefs();
		// A copy per test, so no run changes the fixture's save.
		File.Copy(island.Prefs, prefs);
		loadIsland = prefs;
	}

	[Fact]
	public void ARecordingStartedFromItsPopupEndsInTheRecordersShareView() {
		string log = StartGameTests.Run(loadIsland, "frames 300\nclick UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton\nframes 300\nclick LoadingBarButton\nframes 600\n" +
			"click " + Hud + "RecordButton\nframes 10\nclick UI Root/ShareFootagePopup/PopupPanel/Content/RecordButton\nframes 300\nclick " + Hud + "RecordButton\nframes 10\nquit\n");
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("[Kamcord] share view: Island", log);
	}

}
