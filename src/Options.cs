/*
 * Holds player settings for audio, notifications, ads, input and gameplay, saved in a hashtable.
 * Each Toggle method flips one flag and saves the game at once; the main ad toggles first require
 * a subscription or an in-app purchase and keep the ad flags consistent, with ads off forcing
 * automatic and extra rewarded ads off. SetData restores each flag with its default when the key
 * is absent and reapplies music, while GetData writes a flag only when it differs from that
 * default. HandleAutomaticAds throttles automatic ads by real time.
 */
using UnityEngine;
using System.Collections;

public class Options : SavableHashtable {

    bool musicEnabled = true, soundEnabled = true,
    notifyEvents = true, notifyFeatures = true, shareMessages = true;
    bool ads = true, automaticAds = true;
    /// <summary>
    /// Seconds of real time required between automatic ads unless extra rewarded ads are on.
    /// </summary>
    float minimumTimeBetweenAutomaticAds = 180.0f;
    bool adTimers = true, adRefill = true, adLastChance = true;
    InputSystem.PreferredInputDevice preferredInputDevice;

    /// <summary>
    /// Real time of the last automatic ad allowed; 0 means none this session. It is not saved, so
    /// the throttle restarts with each launch.
    /// </summary>
    float lastRewardedAdTime;
    bool showMoreRewardedAds;

    CameraOption.Modes cameraMode;
    bool defaultIsRunning, enhancableTimers;

    #region Controls
    public bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }

        set
        {
            musicEnabled = value;
        }
    }

    public bool SoundEnabled
    {
        get
        {
            return soundEnabled;
        }

        set
        {
            soundEnabled = value;
        }
    }

    public InputSystem.PreferredInputDevice PreferredInputDevice {
        get {
            return preferredInputDevice;
        }

        set
        {
            preferredInputDevice = value;
        }
    }
    #endregion

    #region Notifications
    public bool NotifyEvents {
        get { return notifyEvents; }

        set { notifyEvents = value; }
    }

    public bool NotifyFeatures {
        get { return notifyFeatures; }

        set { notifyFeatures = value; }
    }

    public bool ShareMessages {
        get { return shareMessages; }

        set { shareMessages = value; }
    }
    #endregion

    #region Ads
    public bool Ads {
        get { return ads; }

        set { ads = value; }
    }

    public bool AutomaticAds {
        get { return automaticAds;}

        set { automaticAds = value; }
    }

    /// <summary>
    /// Reading this property has a side effect: a true result from the timer branch records the
    /// current time. Example with 180 s: last at 100 s, a read at 250 s gives 150 s and false; a
    /// read at 290 s gives 190 s, returns true and stores 290. The extra rewarded ads branch
    /// returns true without touching the timer.
    /// </summary>
    public bool HandleAutomaticAds {
        get {
            if (!Manager<AdvertisementManager>.Instance.AutomaticAdsEnabled) {
                return false;
            }

            if (!automaticAds) {
                return false;
            }

            if (showMoreRewardedAds) {
                return true;
            }

            // realtimeSinceStartup is not affected by Time.timeScale, so pausing or slowing the
            // game does not stretch the gap.
            if (lastRewardedAdTime == 0.0f || Time.realtimeSinceStartup - lastRewardedAdTime >= minimumTimeBetweenAutomaticAds) {
                lastRewardedAdTime = Time.realtimeSinceStartup;
                return true;
            }

            return false;
        }
    }

    public bool ShowMoreRewardedAds {
        get { return showMoreRewardedAds; }

        set { showMoreRewardedAds = value; }
    }
    public bool AdTimers {
        get { return adTimers; }

        set { adTimers = value; }
    }

    public bool AdRefill {
        get { return adRefill; }

        set { adRefill = value; }
    }

    public bool AdLastChance {
        get { return adLastChance; }

        set { adLastChance = value; }
    }
    #endregion

    #region Gameplay
    public CameraOption.Modes CameraMode {
        get { return cameraMode; }

        set { cameraMode = value; }
    }

    public bool DefaultIsRunning {
        get { return defaultIsRunning; }

        set { defaultIsRunning = value; }
    }

    public bool EnhancableTimers {
        get { return enhancableTimers; }

        set { enhancableTimers = value; }
    }
    #endregion

    #region Actions
    public void SwitchControls(InputSystem.PreferredInputDevice newControls)
    {
        preferredInputDevice = newControls;
        UpdateControls();
        HandleData.SaveGame();
    }

    void UpdateControls() {
    }

    public void ToggleMusic()
    {
        musicEnabled = !musicEnabled;
        UpdateMusic();
        HandleData.SaveGame();
    }

    public void UpdateMusic() {
        if (musicEnabled) {
            Manager<AudioManager>.Instance.Unmute();
        }
        else {
            Manager<AudioManager>.Instance.Mute();
        }
    }

    public void ToggleSound()
    {
        // Only the flag changes here; no audio call is made.
        soundEnabled = !soundEnabled;
        HandleData.SaveGame();
    }

    public void ToggleMovement() {
        defaultIsRunning = !defaultIsRunning;
        HandleData.SaveGame();
    }

    public void ToggleTimers() {
        enhancableTimers = !enhancableTimers;
        HandleData.SaveGame();
    }

    public void ToggleNotifyEvents() {
        notifyEvents = !notifyEvents;
        HandleData.SaveGame();
    }

    public void ToggleNotifyFeatures() {
        notifyFeatures = !notifyFeatures;
        HandleData.SaveGame();
    }

    public void ToggleShareMessages() {
        shareMessages = !shareMessages;
        HandleData.SaveGame();
    }

    public void ToggleAds() {
        // Without a subscription or any in-app purchase nothing toggles or saves; the inventory
        // popup is set to open on the subscription tab instead.
        if (!Manager<SubscriptionManager>.Instance.IsSubscribed && !Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount.IsPositive()) {
            Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
            return;
        }

        ads = !ads;

        // Turning ads off also turns off automatic and extra rewarded ads, so this toggle cannot
        // leave them on while ads are off.
        if (!ads) {
            automaticAds = false;
            showMoreRewardedAds = false;
        }

        HandleData.SaveGame();
    }

    public void ToggleAutomaticAds() {
        if (!Manager<SubscriptionManager>.Instance.IsSubscribed && !Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount.IsPositive()) {
            Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
            return;
        }

        // Automatic ads can change only while ads are on; this check runs after the purchase
        // check.
        if (!ads) {
            return;
        }

        automaticAds = !automaticAds;

        // Switching automatic ads off also clears extra rewarded ads.
        if (!automaticAds) {
            showMoreRewardedAds = false;
        }

        HandleData.SaveGame();
    }

    public void ToggleMoreRewardedAds() {
        // Needs ads on but, unlike the other two main ad toggles, makes no purchase check.
        if (!ads) {
            return;
        }

        showMoreRewardedAds = !showMoreRewardedAds;
        HandleData.SaveGame();
    }

    public void ToggleAdTimers() {
        adTimers = !adTimers;
        HandleData.SaveGame();
    }

    public void ToggleAdRefill() {
        adRefill = !adRefill;
        HandleData.SaveGame();
    }

    public void ToggleAdLastChance() {
        adLastChance = !adLastChance;
        HandleData.SaveGame();
    }
    #endregion

    #region Handle Data
    protected override void SetData() {
        // Each key falls back to the default given first, which must match the value GetData
        // leaves out.
        musicEnabled = HandleData.StringToBool(true, saveData.Get("Music"));
        soundEnabled = HandleData.StringToBool(true, saveData.Get("Sound"));

        notifyEvents = HandleData.StringToBool(true, saveData.Get("NotifyEvents"));
        notifyFeatures = HandleData.StringToBool(true, saveData.Get("NotifyFeatures"));
        shareMessages = HandleData.StringToBool(true, saveData.Get("ShareMessages"));

        adTimers = HandleData.StringToBool(true, saveData.Get("AdTimers"));
        adRefill = HandleData.StringToBool(true, saveData.Get("AdRefill"));
        adLastChance = HandleData.StringToBool(true, saveData.Get("AdLastChance"));

        defaultIsRunning = HandleData.StringToBool(false, saveData.Get("DefaultIsRunning"));
        enhancableTimers = HandleData.StringToBool(false, saveData.Get("EnhancableTimers"));

        ads = HandleData.StringToBool(true, saveData.Get("Ads"));
        automaticAds = HandleData.StringToBool(true, saveData.Get("AutomaticAds"));
        showMoreRewardedAds = HandleData.StringToBool(false, saveData.Get("ShowMoreRewardedAds"));

        // An unreadable or missing device name restores Controller.
        preferredInputDevice = HandleData.StringToEnum(InputSystem.PreferredInputDevice.Controller, saveData.Get("PreferredInputDevice"));

        // Applies the loaded music setting to the audio manager.
        UpdateMusic();
    }

    public override void GetData(Hashtable data) {
        // A flag is written only when it differs from its SetData default, e.g. Music appears only
        // when false and DefaultIsRunning only when true.
        saveData.SetIf("Music", musicEnabled, !musicEnabled);
        saveData.SetIf("Sound", soundEnabled, !soundEnabled);

        saveData.SetIf("NotifyEvents", notifyEvents, !notifyEvents);
        saveData.SetIf("NotifyFeatures", notifyFeatures, !notifyFeatures);
        saveData.SetIf("ShareMessages", shareMessages, !shareMessages);

        saveData.SetIf("AdTimers", adTimers, !adTimers);
        saveData.SetIf("AdRefill", adRefill, !adRefill);
        saveData.SetIf("AdLastChance", adLastChance, !adLastChance);

        saveData.SetIf("DefaultIsRunning", defaultIsRunning, defaultIsRunning);
        saveData.SetIf("EnhancableTimers", enhancableTimers, enhancableTimers);

        saveData.SetIf("Ads", ads, !ads);
        saveData.SetIf("AutomaticAds", automaticAds, !automaticAds);
        saveData.SetIf("ShowMoreRewardedAds", showMoreRewardedAds, showMoreRewardedAds);

        // Written every time, unlike the flags.
        saveData.Set("PreferredInputDevice", preferredInputDevice.ToString());

        base.GetData(data);
    }


    #endregion
}
