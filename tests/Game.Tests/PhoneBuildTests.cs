using UnityEngine;
using Xunit;

/// <summary>
/// The shipped phone build's outside services from the player's screens: Google Play sign-in and
/// its cloud save layer, and Facebook, whose stand-ins refuse (an ad: StoreTests).
/// </summary>
[Collection("Engine")]
public class PhoneBuildTests {
	private const string Settings = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/SettingsTab/Content/Settings/SettingsPanel/Table/";

	/// <summary>A new game past the intro with its save in a file, and the inventory's Settings tab open.</summary>
	private static void NewGameInSettings() {
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Program.Click("InventoryButton");
		Program.Click("SettingsTabButton");
	}

	[Fact]
	public void AGooglePlayLoginIsRefusedAndTheSaveIsKeptThroughTheCloudLayer() {
		NewGameInSettings();
		Assert.Contains("[GooglePlayConnection] sign-in cancelled", StartGameTests.ClickAndLog(Settings + "08_GameCircleSettings/GameCircle/GameCircleButton"));
		Assert.Equal("Log in", GameObject.Find(Settings + "08_GameCircleSettings/GameCircle/GameCircleButton/Title").GetComponent<UILabel>().text);

		StartGameTests.Restart();
		Assert.IsType<GoogleCloudSync>(CloudSyncBase.Instance);
		Assert.Equal(2, HandleData.NumberOfSessions);
		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
	}

	[Fact]
	public void AFacebookConnectIsCancelledAndItsPopupCloses() {
		NewGameInSettings();
		Program.Click(Settings + "05_FacebookSettings/FacebookConnect/FacebookConnectButton");
		Popup connect = Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup");
		Assert.Same(connect, Manager<MenuManager>.Instance.Popups.Current);

		Program.Click("UI Root/FacebookConnectPopup/PopupPanel/Content/ConnectButton");
		Engine.RunFrames(30);
		Assert.NotSame(connect, Manager<MenuManager>.Instance.Popups.Current);
	}
}
