/*
 * Collects gameplay statistics and forwards them to GameAnalytics as design, resource, business
 * and error events. Each public hook builds a colon-separated event ID and passes it to one of the
 * Submit methods, and each of those returns early while IsEnabled is false. The daily and
 * per-level counters are restored in SetData and written back in GetData, so they survive
 * restarts. The per-session counters are never saved, so they start at zero on each launch.
 * SetData reports the daily totals when the last load was not today, and the application pause and
 * quit hooks report the session totals.
 */
using System.Collections;
using UnityEngine;
using GameAnalyticsSDK;

public class AnalyticsManager : Manager<AnalyticsManager> {

    //These are saved values
    private int gemsPerDay, pearlsPerDay;
    private int gemsSpentPerLevel;
    private int pearlsSpentPerLevel;
    private int sessionsPerLevel;
    private int chitChatsPerDay;
    private bool messageShown;

    //These are non-saved values
    private int gemsSpentPerSession;
    private int pearlsSpentPerSession;
    private int speedupsSpentPerSession;

    /// <summary>
    /// When false, the counters still change but no event reaches GameAnalytics.
    /// </summary>
    private bool isEnabled = true;

    #region Setters & Getters
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
    #endregion

    public override void Initialize() {
        base.Initialize();

        // The build slot is index 0 for App Store builds and 1 for any other store, and
        // development builds get a T suffix, so version 1.4 becomes "1.4T".
        GameAnalytics.SettingsGA.Build[BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.AppStore ? 0 : 1] = BuildProfile.Instance.VersionNumber + (BuildProfile.Instance.BuildVersion == BuildProfile.BuildType.Development ? "T" : string.Empty);
    }

    /// <summary>
    /// Reports the daily counters together with the gem and pearl balances read at this moment,
    /// then zeroes the daily counters. SetData calls it after loading the saved counters, so the
    /// totals sent are the ones carried over from the earlier day.
    /// </summary>
    private void SubmitStatistics()
    {
        SubmitDesignEvent("Player:GemsGainedPerDay", (float)gemsPerDay);
        SubmitDesignEvent("Player:PearlsGainedPerDay", (float)pearlsPerDay);
        SubmitDesignEvent("Player:GemsAtStartOfDay", (float)Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
        SubmitDesignEvent("Player:PearlsAtStartOfDay", (float)Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount);
        SubmitDesignEvent("Player:ChitChatsPerDay", (float)chitChatsPerDay);
        gemsPerDay = 0;
        pearlsPerDay = 0;
        chitChatsPerDay = 0;
    }

    #region Player Progression
    public void LevelUp()
    {
        // Pads the level to three digits, so level 7 gives "Player:LevelUp:007". Padded IDs sort
        // in level order as text up to level 999.
        string level = Manager<LevelManager>.Instance.Level.ToString().PadLeft(3, '0');
        SubmitDesignEvent("Player:LevelUp:" + level);
        SubmitDesignEvent("Player:GemsSpentPerLevel:" + level, (float)gemsSpentPerLevel);
        SubmitDesignEvent("Player:PearlsSpentPerLevel:" + level, (float)pearlsSpentPerLevel);
        SubmitDesignEvent("Player:SessionsPerLevel:" + level, (float)sessionsPerLevel);
        gemsSpentPerLevel = 0;
        pearlsSpentPerLevel = 0;
        // The level tallies restart after they are reported, but the session count restarts at 1
        // rather than 0.
        sessionsPerLevel = 1;
    }

    public void UpdateCurrency(Currency.Types currency, int amount)
    {
        // Only gems and pearls feed the daily tallies. Any other currency type is still reported
        // as a source event below.
        switch (currency)
        {
            case Currency.Types.Gems:
                gemsPerDay += amount;
                break;
            case Currency.Types.Pearls:
                pearlsPerDay += amount;
                break;
        }
        // The currency name fills the resource currency, the item type and the item ID, so gaining
        // 25 gems is sent as a source of 25 with "Gems" in all three.
        SubmitSourceResourceEvent(currency.ToString(), (float)amount, currency.ToString());
    }

    public void SpendCurrency(Currency.Types currency, int amount)
    {
        // Gems and pearls count toward both the session and the level totals, and speed-ups count
        // only toward the session total. Any other type is only sent as a sink event.
        switch (currency)
        {
            case Currency.Types.Gems:
                gemsSpentPerSession += amount;
                gemsSpentPerLevel += amount;
                break;

            case Currency.Types.Pearls:
                pearlsSpentPerSession += amount;
                pearlsSpentPerLevel += amount;
                break;

            case Currency.Types.SpeedUps:
                speedupsSpentPerSession += amount;
                break;
        }
        SubmitSinkResourceEvent(currency.ToString(), (float)amount, currency.ToString());
    }

    public void CompleteTutorialStep(string step)
    {
        SubmitDesignEvent("Player:CompletedTutorialStep:" + step);
    }
    #endregion Player Progression

    #region Social
    public void SeesActivity(string activityName)
    {
        SubmitDesignEvent("Social:SeesActivity:" + activityName);
    }

    public void ShareActivity(string activityName)
    {
        SubmitDesignEvent("Social:SharedActivity:" + activityName);
    }

    public void SeesSendGifts(string rewardId, string itemId)
    {
        SubmitDesignEvent("Social:SeesSendGifts:" + rewardId);
        // When an item ID is given, it is sent as a separate event under the same prefix rather
        // than appended to the reward ID.
        if (!string.IsNullOrEmpty(itemId))
            SubmitDesignEvent("Social:SeesSendGifts:" + itemId);
    }

    public void ShareSendGifts(string rewardId, int numberOfFriends, string itemId)
    {
        SubmitDesignEvent("Social:ShareSendGifts:" + rewardId);
        // The friend count shares the same prefix, so inviting 3 friends also produces
        // "Social:ShareSendGifts:3".
        SubmitDesignEvent("Social:ShareSendGifts:" + numberOfFriends);
        if (!string.IsNullOrEmpty(itemId))
            SubmitDesignEvent("Social:ShareSendGifts:" + itemId);
    }

    public void SeesInviteFriends(string rewardId, string itemId = null)
    {
        SubmitDesignEvent("Social:SeesInviteFriends:" + rewardId);
        if (!string.IsNullOrEmpty(itemId))
            SubmitDesignEvent("Social:SeesInviteFriends:" + itemId);
    }

    public void ShareInviteFriends(string rewardId, int numberOfFriends, string itemId = null)
    {
        SubmitDesignEvent("Social:ShareInviteFriends:" + rewardId);
        SubmitDesignEvent("Social:ShareInviteFriends:" + numberOfFriends);
        if (!string.IsNullOrEmpty(itemId))
            SubmitDesignEvent("Social:ShareInviteFriends:" + itemId);
    }

    public void SetUserLoginType(string type)
    {
        SubmitDesignEvent("Social:Login:" + type);
    }

    public void SubmitFriendInvite()
    {
        SubmitDesignEvent("Social:InvitedFriend");
    }
    #endregion

    #region Store
    public void CatalogueOpened()
    {
        SubmitDesignEvent("Player:OpenedCatalogue");
    }

    public void PlayerSeesIap()
    {
        SubmitDesignEvent("Player:SeesIAP");
    }

    public void BuyIapItem(string id, string currency, int amount, string productId, string receipt, string signature)
    {
        SubmitBusinessEvent("Player:IAPItemBought:" + id, currency, amount, productId, receipt, signature);
    }

    public void IapPurchaseType(string purchaseType)
    {
        SubmitDesignEvent("Player:IAPTypeBought:" + purchaseType);
    }

    public void BuyIngameItem(string id)
    {
        SubmitDesignEvent("Player:IngameItemBought:" + id);
    }

    public void UnlockIslandPart(string part)
    {
        SubmitDesignEvent("Player:UnlockedIsland:" + part);
    }
    #endregion

    #region NpcInteraction
    public void ReadChitChat(string id, string npc)
    {
        SubmitDesignEvent("Player:StartedChitChatWith:" + npc);
        // Counts toward the daily total that SubmitStatistics reports and then resets.
        chitChatsPerDay++;
    }
    #endregion

    #region VIP membership
    public void VIPPopupSeen()
    {
        SubmitDesignEvent("Player:VIP:PopupSeen");
    }

    public void VIPSubscriptionBought()
    {
        SubmitDesignEvent("Player:VIP:SubscriptionBought");
    }
    #endregion VIP membership

    #region Notificaitons
    public void NotificationsPopupSeen()
    {
        SubmitDesignEvent("Player:Notifications:PopupSeen");
    }

    public void NotificationAccepted()
    {
        SubmitDesignEvent("Player:Notifications:Accepted");
    }

    public void NotificationDenied()
    {
        SubmitDesignEvent("Player:Notifications:Denied");
    }

    public void NotificationRegistered()
    {
        SubmitDesignEvent("Player:Notifications:Registered");
    }

    public void NotificationRegisterFailed(string error)
    {
        SubmitDesignEvent("Player:Notifications:Failed:" + error);
    }
    #endregion

    #region Facebook
    public void FacebookPopupSeen()
    {
        SubmitDesignEvent("Player:Facebook:PopupSeen");
    }

    public void FacebookConnected()
    {
        SubmitDesignEvent("Player:Facebook:Connected");
    }

    public void FacebookDenied()
    {
        SubmitDesignEvent("Player:Facebook:Denied");
    }

    public void AskForSpeedups(int userCount)
    {
        SubmitDesignEvent("Player:AskForSpeedups:" + userCount);
    }
    #endregion
    public void EnhanceProgress(string enhanceType, string item)
    {
        SubmitDesignEvent("Player:EnhanceProgress:" + enhanceType + ":" + item);
    }

    public void FBPublish(string message)
    {
        SubmitDesignEvent("Player:FBPublish:" + message);
    }

    /// <summary>
    /// The totals are not reset here, so each call reports everything spent since launch.
    /// </summary>
    private void EndSession()
    {
        SubmitDesignEvent("Player:GemsSpentPerSession", (float)gemsSpentPerSession);
        SubmitDesignEvent("Player:PearlsSpentPerSession", (float)pearlsSpentPerSession);
        SubmitDesignEvent("Player:SpeedupsSpentPerSession", (float)speedupsSpentPerSession);
    }

    public void StartedDialogWith(string npcName)
    {
        SubmitDesignEvent("Player:StartedDialogWith:" + npcName);
    }
	
    public void SubmitDesignEvent(string eventId)
    {
        if (!isEnabled)
            return;

        GameAnalytics.NewDesignEvent(eventId);
    }

    public void SubmitSourceResourceEvent(string eventId, float amount, string itemId)
    {
        if (!isEnabled)
            return;

        // The event ID is passed as both the resource currency and the item type.
        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, eventId, amount, eventId, itemId);
    }

    public void SubmitSinkResourceEvent(string eventId, float amount, string itemId)
    {
        if (!isEnabled)
            return;

        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, eventId, amount, eventId, itemId);
    }
    public void SubmitDesignEvent(string eventId, float eventValue)
    {
        if (!isEnabled)
            return;

        GameAnalytics.NewDesignEvent(eventId, eventValue);
    }

    public void SubmitBusinessEvent(string eventId, string currency, int amount, string productId, string receipt, string signature)
    {
        if (!isEnabled)
            return;

        // Google Play purchases carry the receipt and signature, while other stores send the same
        // event without them. The event ID becomes the item type, and "ingame" is the cart type.
        if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay)
            GameAnalytics.NewBusinessEventGooglePlay(currency, amount, eventId, productId, "ingame", receipt, signature);
        else
            GameAnalytics.NewBusinessEvent(currency, amount, eventId, productId, "ingame");
    }

    public void SubmitNewUser(GA_Setup.GAGender gender)
    {
        if (!isEnabled)
            return;

        GameAnalytics.SetGender(gender);
    }

    public void SubmitCritical(string message)
    {
        if (!isEnabled)
            return;

        GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GA_Error.GAErrorSeverity.GAErrorSeverityCritical, message);
    }

    private void ShowAnalyticsMessage()
    {
    }

    protected override void SetData()
    {
        gemsPerDay = HandleData.StringToInt(0, saveData.Get("GemsPerDay"));
        pearlsPerDay = HandleData.StringToInt(0,saveData.Get("PearlsPerDay"));
        gemsSpentPerLevel = HandleData.StringToInt(0,saveData.Get("GemsSpentPerLevel"));
        pearlsSpentPerLevel = HandleData.StringToInt(0,saveData.Get("PearlsSpentPerLevel"));
        sessionsPerLevel = HandleData.StringToInt(0,saveData.Get("SessionsPerLevel"));
        chitChatsPerDay = HandleData.StringToInt(0,saveData.Get("ChitChatsPerDay"));
        messageShown = HandleData.StringToBool(true,saveData.Get("MessageShown"));
		
		ShowAnalyticsMessage();
        // Runs after the counters are loaded, so the saved daily totals are reported and zeroed
        // when the last load fell on an earlier day.
        if (!TimeData.IsToday(HandleData.LastLoadDate))
        {
            SubmitStatistics();
        }
    }

    public override void GetData(Hashtable data)
    {
        // The per-session counters are not written here, which is why they begin at zero after a
        // restart.
        saveData.Set("GemsPerDay", gemsPerDay);
        saveData.Set("PearlsPerDay", pearlsPerDay);
        saveData.Set("GemsSpentPerLevel", gemsSpentPerLevel);
        saveData.Set("PearlsSpentPerLevel", pearlsSpentPerLevel);
        saveData.Set("SessionsPerLevel", sessionsPerLevel);
        saveData.Set("ChitChatsPerDay", chitChatsPerDay);
        saveData.SetIf("MessageShown", messageShown, !messageShown);
        base.GetData(data);
    }

    public void OnApplicationPause()
    {
        // Sends the session totals whenever this pause hook is invoked.
        EndSession();
    }

    public void OnApplicationQuit()
    {
        EndSession();
    }
}
