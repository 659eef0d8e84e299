using UnityEngine;
using Xunit;

/// <summary>
/// The shipped phone build's outside services from the player's screens: Google Play sign-in and
/// its cloud save layer, Facebook and ads, whose stand-ins refuse.
/// </summary>
[Collection("Engine")]
public class PhoneBuildTests {
	private const string Catalogue = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/CatalogueTab/Content/";
	private const string Settings = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/SettingsTab/Content/Settings/SettingsPanel/Table/";

	[Fact]
	public void AGooglePlayLoginIsRefusedAndTheSaveIsKeptThroughTheCloudLayer() {
		QuestTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Program.Click("InventoryButton");
		Program.Click("SettingsTabButton");
		Program.Click(Settings + "08_GameCircleSettings/GameCircle/GameCircleButton");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		Assert.Equal("Log in", GameObject.Find(Settings + "08_GameCircleSettings/GameCircle/GameCircleButton/Title").GetComponent<UILabel>().text);

		StartGameTests.Restart();
		Assert.IsType<GoogleCloudSync>(CloudSyncBase.Instance);
		Assert.Equal(2, HandleData.NumberOfSessions);
		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
	}

	[Fact]
	public void AFacebookConnectIsCancelledAndItsPopupCloses() {
		QuestTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Program.Click("InventoryButton");
		Program.Click("SettingsTabButton");
		Program.Click(Settings + "05_FacebookSettings/FacebookConnect/FacebookConnectButton");
		Popup connect = Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup");
		Assert.Same(connect, Manager<MenuManager>.Instance.Popups.Current);

		Program.Click("UI Root/FacebookConnectPopup/PopupPanel/Content/ConnectButton");
		Engine.RunFrames(30);
		Assert.False(Manager<FacebookManager>.Instance.IsLoggedIn);
		Assert.NotSame(connect, Manager<MenuManager>.Instance.Popups.Current);
	}

	[Fact]
	public void AWatchOfferAsksTheAdProvidersAndGivesNothingWithoutAnAd() {
		QuestTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Program.Click("InventoryButton");
		Program.Click("CatalogueTabButton");
		// The Currency tab, then its third badge: the "Free Gems" offer to watch.
		Program.Click(Catalogue + "TabButtons/03_CatalogueTabButton");
		Assert.Equal("Watch", GameObject.Find(Catalogue + "ScrollView/Badges/002_CatalogueBadge/Content/Currency/BuyButton/Title").GetComponent<UILabel>().text);

		Program.Click(Catalogue + "ScrollView/Badges/002_CatalogueBadge/Content/Currency/BuyButton");
		Engine.RunFrames(60);
		Assert.True(Manager<AdvertisementManager>.Instance.CurrentRotation.ContainsKey(AdvertisementType.RewardedVideo));
		Assert.False(Manager<AdvertisementManager>.Instance.IsShowingAdvertisement);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
	}
}
