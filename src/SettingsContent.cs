/*
 * Drives the settings panel. Initialize looks up each row's transform, and each button with its
 * title label, by hierarchy path and stores them under string keys; every other method reads those
 * dictionaries by the same keys. Enable calls UpdateContent, which refreshes each row from the
 * saved options, the build profile and the service managers, then has the table lay itself out
 * again. Each Toggle or Switch handler changes one option in DataManager and then refreshes only
 * the affected row. The other handlers open popups, messages, web pages or service connections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SettingsContent : UIObject
{
	/// <summary>
	/// Set straight to the language name, not through a localization key.
	/// </summary>
	private UILabel languageButtonLabel;
	/// <summary>
	/// Keyed by the same ids as buttons. CacheObject fills both together, so an id in one
	/// dictionary is always in the other.
	/// </summary>
	private Dictionary<string, LocalizedObject> localizedObjects = new Dictionary<string, LocalizedObject>();
	private Dictionary<string, Button> buttons = new Dictionary<string, Button>();
	
	private UITable uiTable;
	
	/// <summary>
	/// Kept apart from localizedObjects because it is the GameCircle row's own title, not its
	/// button title, that gets relabeled to GOOGLE_PLAY.
	/// </summary>
	private LocalizedObject googleServiceLocalizedObject;
	
	/// <summary>
	/// Must run before any Update or Toggle method, since they all index the dictionaries filled
	/// here. Dictionary.Add throws on a repeated key, and a child path that is not found makes
	/// GetComponent fail here rather than later.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		base.InitializeBase();
		
		// Cache all transforms
		cachedTransforms.Add("Language", CachedTransform.FindChild("SettingsPanel/Table/06_LanguageSettings"));
		cachedTransforms.Add("Username", CachedTransform.FindChild("SettingsPanel/Table/07_UsernameSettings"));
		cachedTransforms.Add("GameCircle", CachedTransform.FindChild("SettingsPanel/Table/08_GameCircleSettings"));
		cachedTransforms.Add("RetrievePurchases", CachedTransform.FindChild("SettingsPanel/Table/09_RetrievePurchases"));
		cachedTransforms.Add("Notifications", CachedTransform.FindChild("SettingsPanel/Table/02_NotificationSettings"));
		cachedTransforms.Add("Ads", CachedTransform.FindChild("SettingsPanel/Table/03_TimerSettings"));
		// The two ads sub-rows are cached on their own so UpdateAds can hide them while their
		// parent row stays visible.
		cachedTransforms.Add("AutomaticAds", CachedTransform.FindChild("SettingsPanel/Table/03_TimerSettings/AutomaticAds"));
		cachedTransforms.Add("MoreRewardedAds", CachedTransform.FindChild("SettingsPanel/Table/03_TimerSettings/MoreRewardedAds"));
		cachedTransforms.Add("FacebookConnect", CachedTransform.FindChild("SettingsPanel/Table/05_FacebookSettings"));
		cachedTransforms.Add("RemoveSaveGame", CachedTransform.FindChild("SettingsPanel/Table/12_DeleteSaveGame"));
		cachedTransforms.Add("PremiumSettings", CachedTransform.FindChild("SettingsPanel/Table/13_PremiumSettings"));
		cachedTransforms.Add("Controls", CachedTransform.FindChild("SettingsPanel/Table/14_Controls"));
		cachedTransforms.Add("Achievements", CachedTransform.FindChild("SettingsPanel/Table/15_Achievements"));
		cachedTransforms.Add("Vouchers", CachedTransform.FindChild("SettingsPanel/Table/16_VouchersTab"));
		
		CacheObject("Music", "SettingsPanel/Table/01_SoundSettings/Music/MusicButton");
		CacheObject("Sound", "SettingsPanel/Table/01_SoundSettings/Sound/SoundButton");
		CacheObject("GameNotifications", "SettingsPanel/Table/02_NotificationSettings/GameNotifications/GameNotificationsButton");
		CacheObject("FeatureNotifications", "SettingsPanel/Table/02_NotificationSettings/FeatureNotifications/FeatureNotificationsButton");
		CacheObject("FacebookConnect", "SettingsPanel/Table/05_FacebookSettings/FacebookConnect/FacebookConnectButton");
		CacheObject("ShareMessages", "SettingsPanel/Table/05_FacebookSettings/Share/ShareButton");
		CacheObject("Ads", "SettingsPanel/Table/03_TimerSettings/Ads/AdsButton");
		CacheObject("AutomaticAds", "SettingsPanel/Table/03_TimerSettings/AutomaticAds/AutomaticAdsButton");
		CacheObject("MoreRewardedAds", "SettingsPanel/Table/03_TimerSettings/MoreRewardedAds/MoreRewardedAdsButton");
		CacheObject("GameCircle", "SettingsPanel/Table/08_GameCircleSettings/GameCircle/GameCircleButton");
		CacheObject("Movement", "SettingsPanel/Table/14_Controls/Movement/MovementButton");
		CacheObject("Timers", "SettingsPanel/Table/14_Controls/Timers/TimerButton");
		CacheObject("ControllerEnabled", "SettingsPanel/Table/14_Controls/UseController/ControlsButton");
		
		languageButtonLabel = CachedTransform.FindChild("SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton/Title").GetComponent<UILabel>();
		googleServiceLocalizedObject = CachedTransform.FindChild("SettingsPanel/Table/08_GameCircleSettings/GameCircle/Title").GetComponent<LocalizedObject>();
		uiTable = CachedTransform.FindChild("SettingsPanel/Table").GetComponent<UITable>();
		
		// Sets the controller label once at startup. UpdateContent does not call this, so
		// afterwards only SwitchControls refreshes it.
		UpdateEnableController();
	}
	
	/// <summary>
	/// Registers a button and its child Title label under one id; the label path is the button path
	/// plus /Title.
	/// </summary>
	private void CacheObject(string id, string path)
	{
		buttons.Add(id, CachedTransform.FindChild(path).GetComponent<Button>());
		localizedObjects.Add(id, CachedTransform.FindChild(path + "/Title").GetComponent<LocalizedObject>());
	}
	
	public override void Enable()
	{
		base.Enable();
		UpdateContent();
	}
	
	public void UpdateContent()
	{
		UpdateMusic();
		UpdateSound();
		UpdateMovement();
		UpdateTimers();
		UpdateFeatureNotifications();
		UpdateGameNotifications();
		UpdateShareMessages();
		UpdateFacebook();
		UpdateLanguage();
		UpdateUsername();
		UpdateAds();
		UpdateGameCircle();
		UpdateRetrievePurchases();
		UpdateRemoveSaveGame();
		UpdatePremiumSettings();
		UpdateControls();
		UpdateAchievements();
		UpdateVouchers();
		// Rows may have been shown or hidden above, so the table is asked to position the visible
		// rows again.
		uiTable.repositionNow = true;
	}
	
	/// <summary>
	/// The Controls, Achievements, PremiumSettings and RemoveSaveGame rows are hidden by their
	/// Update methods whatever the state, while Vouchers is always shown.
	/// </summary>
	private void UpdateControls()
	{
		cachedTransforms["Controls"].gameObject.SetActive(false);
	}
	
	private void UpdateAchievements()
	{
		cachedTransforms["Achievements"].gameObject.SetActive(false);
	}
	
	private void UpdateVouchers()
	{
		cachedTransforms["Vouchers"].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Fills the shared FeedbackMessage with the controls text before switching to it, so it opens
	/// with that content.
	/// </summary>
	public void ShowControls()
	{
		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.Controls);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None);
	}
	
	public void ShowAchievements()
	{
		Manager<AchievementsManager>.Instance.ShowAchievementList();
	}
	
	private void UpdatePremiumSettings()
	{
		cachedTransforms["PremiumSettings"].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Flips the preferred device. Controller becomes Keyboard, and any other value, None included,
	/// becomes Controller.
	/// </summary>
	public void SwitchControls()
	{	
		InputSystem.PreferredInputDevice device = (Manager<DataManager>.Instance.Options.PreferredInputDevice == InputSystem.PreferredInputDevice.Controller) ? 
				InputSystem.PreferredInputDevice.Keyboard : InputSystem.PreferredInputDevice.Controller;
		
		Manager<DataManager>.Instance.Options.SwitchControls(device);
		UpdateEnableController();
	}
	
	public void ToggleMusic()
	{
		Manager<DataManager>.Instance.Options.ToggleMusic();
		UpdateMusic();
	}
	
	public void ToggleSound()
	{
		Manager<DataManager>.Instance.Options.ToggleSound();
		UpdateSound();
	}
	
	public void ToggleMovement()
	{
		Manager<DataManager>.Instance.Options.ToggleMovement();
		UpdateMovement();
	}
	
	/// <summary>
	/// Besides flipping the option, passes HandleAction a type filter and a Hide action so active
	/// enhancer progress bar floaters are hidden.
	/// </summary>
	public void ToggleTimers()
	{
		Manager<DataManager>.Instance.Options.ToggleTimers();
		
		Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.HandleAction(
				f => f.Type == FloaterObjects.FloaterTypes.EnhancersProgressBarFloater,
				f => f.Hide());
		
		UpdateTimers();
	}

	public void ToggleFeatureNotifications()
	{
		Manager<DataManager>.Instance.Options.ToggleNotifyFeatures();
		UpdateFeatureNotifications();
	}
	
	public void ToggleGameNotifications()
	{
		Manager<DataManager>.Instance.Options.ToggleNotifyEvents();
		UpdateGameNotifications();
	}
	
	public void ToggleShareMessages()
	{
		Manager<DataManager>.Instance.Options.ToggleShareMessages();
		UpdateShareMessages();
	}
	
	public void ToggleAds()
	{
		Manager<DataManager>.Instance.Options.ToggleAds();
		UpdateAds();
	}
	
	/// <summary>
	/// Refreshes through UpdateAds, which hides this row and MoreRewardedAds again whenever
	/// advertisements are enabled.
	/// </summary>
	public void ToggleAutomaticAds()
	{
		Manager<DataManager>.Instance.Options.ToggleAutomaticAds();
		UpdateAds();
	}
	
	public void ToggleMoreRewardedAds()
	{
		Manager<DataManager>.Instance.Options.ToggleMoreRewardedAds();
		UpdateAds();
	}
	
	public void ToggleAdTimers()
	{
	}
	
	public void ToggleAdRefill()
	{
	}
	
	public void ToggleAdLastChance()
	{
	}
	
	/// <summary>
	/// Runs only from Initialize and after each SwitchControls.
	/// </summary>
	private void UpdateEnableController()
	{
		string key = "ControllerEnabled";
		Button button = buttons[key];
		// None is shown as fixed text; Keyboard and Controller
		// show their enum names.
		localizedObjects[key].GetComponent<UILabel>().text = Manager<DataManager>.Instance.Options.PreferredInputDevice == InputSystem.PreferredInputDevice.None ? 
				"No Preference" : Manager<DataManager>.Instance.Options.PreferredInputDevice.ToString();
	}
	
	private void UpdateMusic()
	{
		UpdateToggle("Music", Manager<DataManager>.Instance.Options.MusicEnabled);
	}
	
	private void UpdateSound()
	{
		UpdateToggle("Sound", Manager<DataManager>.Instance.Options.SoundEnabled);
	}
	
	private void UpdateMovement()
	{
		// A two-way label rather than a pressed/normal toggle: SPEED_RUN when running is the
		// default, SPEED_WALK otherwise.
		localizedObjects["Movement"].UpdateLabel(Manager<DataManager>.Instance.Options.DefaultIsRunning ? "SPEED_RUN" : "SPEED_WALK", null);
	}
	
	private void UpdateTimers()
	{
		UpdateToggle("Timers", Manager<DataManager>.Instance.Options.EnhancableTimers);
	}
	
	private void UpdateFeatureNotifications()
	{
		UpdateToggle("FeatureNotifications", Manager<DataManager>.Instance.Options.NotifyFeatures);
	}
	
	private void UpdateGameNotifications()
	{
		UpdateToggle("GameNotifications", Manager<DataManager>.Instance.Options.NotifyEvents);
	}
	
	private void UpdateShareMessages()
	{
		UpdateToggle("ShareMessages", Manager<DataManager>.Instance.Options.ShareMessages);
	}
	
	/// <summary>
	/// With advertisements in the build, the Ads toggle is refreshed and both sub-rows are hidden.
	/// Otherwise the whole 03_TimerSettings row is hidden, and its sub-rows go with it.
	/// </summary>
	private void UpdateAds()
	{	
		if (BuildProfile.Instance.AdvertisementsEnabled)
		{
			UpdateToggle("Ads", Manager<DataManager>.Instance.Options.Ads);
			cachedTransforms["AutomaticAds"].gameObject.SetActive(false);
			cachedTransforms["MoreRewardedAds"].gameObject.SetActive(false);
		}
		else
		{
			cachedTransforms["Ads"].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shared by the on/off rows. An enabled option shows the button Pressed with the localized OFF
	/// text in upper case, and a disabled one shows Normal with ON; for example, MusicEnabled true
	/// gives Pressed and OFF. An id not registered through CacheObject throws KeyNotFoundException.
	/// </summary>
	private void UpdateToggle(string id, bool isActive)
	{
		buttons[id].UpdateState(isActive ? Button.States.Pressed : Button.States.Normal);
		localizedObjects[id].UpdateLabel(string.Empty,
				isActive ? localizedObjects[id].GetString("OFF").ToUpper() : localizedObjects[id].GetString("ON").ToUpper());
	}
	
	/// <summary>
	/// The row is visible only when the build profile has Facebook active. The button state and
	/// label follow the login state even while the row is hidden.
	/// </summary>
	public void UpdateFacebook()
	{
		cachedTransforms["FacebookConnect"].gameObject.SetActive(BuildProfile.Instance.FacebookActive);
		buttons["FacebookConnect"].UpdateState(Manager<FacebookManager>.Instance.IsLoggedIn ? Button.States.Pressed : Button.States.Normal);
		localizedObjects["FacebookConnect"].UpdateLabel(Manager<FacebookManager>.Instance.IsLoggedIn ? "CONNECTED_BUTTON" : "CONNECT_BUTTON");
	}
	
	public void UpdateLanguage()
	{
		cachedTransforms["Language"].gameObject.SetActive(Manager<LocalizationManager>.Instance.LanguageSelectEnabled);
		languageButtonLabel.text = Manager<LocalizationManager>.Instance.LanguageName;
	}
	
	public void UpdateUsername()
	{
		cachedTransforms["Username"].gameObject.SetActive(Manager<ChatManager>.Instance.IsRegistered);
	}
	
	public void UpdateGameCircle()
	{
		cachedTransforms["GameCircle"].gameObject.SetActive(DeviceData.Android);
		googleServiceLocalizedObject.UpdateLabel("GOOGLE_PLAY");
		// The label follows the current connection state. HandleGameCircle does not refresh it, so
		// it changes on the next UpdateContent.
		localizedObjects["GameCircle"].UpdateLabel(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ? "LOGOUT_BUTTON" : "LOGIN_BUTTON");
	}
	
	public void UpdateRetrievePurchases()
	{
		// Shown only in the Amazon store build.
		cachedTransforms["RetrievePurchases"].gameObject.SetActive(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.Amazon);
	}
	
	public void UpdateRemoveSaveGame()
	{
		cachedTransforms["RemoveSaveGame"].gameObject.SetActive(false);
	}
	
	public void ConnectWithFacebook()
	{
		Manager<FacebookManager>.Instance.ShowConnectPopup();
	}
	
	public void InviteFriends()
	{
		((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None);
	}
	
	public void ChangeUsername()
	{
		// Sets the inventory popup's start tab to the chat tab and switches that tab to its
		// UsernameContent view.
		Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.ChatTab;
		((ChatTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("UsernameContent");
	}
	
	public void HandleGameCircle()
	{
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			GooglePlayConnection.instance.disconnect();
		}
		else
		{
			GooglePlayConnection.instance.connect();
		}
	}
	
	public void DeleteSaveGame()
	{
		Manager<MenuManager>.Instance.Set<Popup>("DeleteSaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);
	}
	
	public void HandleRetrievePurchases()
	{

	}

	public void About()
	{
		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.About, BuildProfile.Instance.VersionNumber);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None);
	}

	public void Feedback()
	{
		Manager<MenuManager>.Instance.OpenWebPage("http://support.gamestudio.example/");
	}
	
	public void Like()
	{
		Manager<MenuManager>.Instance.OpenWebPage("fb://profile/000000000000000");
	}
	
	public void PremiumLike()
	{
		Manager<MenuManager>.Instance.OpenWebPage("https://www.facebook.com/ExampleGamePage");
	}
}
