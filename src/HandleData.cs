using UnityEngine;
using Prime31;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// This class is in charge of handling the different types of data in the game.
/// </summary>
public static class HandleData
{
	#region Constants
	public const string SAVE_ID = "SaveData";
	public const string SAVE_ID_2 = "SaveData2";
	public const string SAVE_ID_3 = "SaveData3";
	public const string LANGUAGE_ID = "Language";
	public const string SYNCED_ONCE_ID = "SyncedOnce";
	public const string NEEDS_MANUAL_SYNC_ID = "NeedsManualSync";	
	#endregion
	
	#region Properties
	/// <summary>
	/// Whether or not there is any save data saved on the device.
	/// </summary>
	public static bool HasSaveData
	{
		// Any of the three slots counts, even when ActiveSaveId names an empty one.
		get { return HasKey(HandleData.SAVE_ID) || HasKey(HandleData.SAVE_ID_2) || HasKey(HandleData.SAVE_ID_3); }
	}
	
	public static int NumberOfSessions { get { return numberOfSessions; } }
	public static string LastLoadDate { get { return lastLoadDate; } }
	public static string LastSaveDate { get { return lastSaveDate; } }
	/// <summary>
	/// True whenever no slot holds data, even if a load ran and firstSession is false.
	/// </summary>
	public static bool FirstSession { get { return !HasSaveData || firstSession; } }
	
	public static string BrokenSaveData { get { return brokenSaveData; } }
	public static bool BrokenSaveGame { get { return !string.IsNullOrEmpty(brokenSaveData); } }
	#endregion
	
	#region Fields
	/// <summary>
	/// Gets or sets the active save id of the application.
	/// </summary>
	public static string ActiveSaveId = HandleData.SAVE_ID;
	
	/// <summary>
	/// The save data of the application.
	/// </summary>
	private static Hashtable saveData = new Hashtable();
	
	/// <summary>
	/// The total number of sessions played.
	/// </summary>
	private static int numberOfSessions = 0;
	
	/// <summary>
	/// The last load date.
	/// </summary>
	private static string lastLoadDate = string.Empty;
	
	/// <summary>
	/// The last save date.
	/// </summary>
	private static string lastSaveDate = string.Empty;
	
	/// <summary>
	/// Whether or not this is the first session.
	/// </summary>
	private static bool firstSession = false;
	
	/// <summary>
	/// If there was a failure chaching the save data, all save data should be stored here.
	/// </summary>
	private static string brokenSaveData = string.Empty;
	#endregion
	#region Methods	
	#region Methods - Data
	/// <summary>
	/// Initializeses the handling of save data.
	/// </summary>
	public static void Initialize()
	{
		// Set before LoadGame, so every Json.decode and Json.encode in this class uses this mode.
		Json.useSimpleJson = true;
		
		// A new game starts when the build profile neither handles nor loads save data, or when
		// the active slot has no record. LoadGame still returns true for a record that fails to
		// decode, so that case reaches the broken-save check below instead of NewGame.
		if ((!BuildProfile.Instance.HandleSaveData && !BuildProfile.Instance.LoadLastData) || !LoadGame())
			NewGame();
		
		// A broken record skips the session count and SaveGame, so the stored record is not
		// overwritten with unloaded defaults.
		if (BrokenSaveGame)
			return;
		
		// Update time data:
		lastLoadDate = TimeData.DateAndTime;

		// Increment number of sessions:
		if (Manager<TutorialManager>.Instance.TutorialChainActive)
			numberOfSessions = 1;
		else
			numberOfSessions++;
		
		// Save any adjusted data:
		SaveGame();
	}
	
	/// <summary>
	/// Gets all the save data.
	/// </summary>
	/// <returns>The data.</returns>
	private static string GetData()
	{
		// Game Date:
		lastSaveDate = TimeData.DateAndTime;
		// saveData is not cleared before writing, so keys set by an earlier save in this run stay
		// in the record unless overwritten. After a load it starts empty, because SetData and
		// RefreshData clear it.
		saveData.Set("Date", lastSaveDate);
		saveData.Set("LoadDate", lastLoadDate);
		
		// Sessions:
		saveData.Set("Sessions", numberOfSessions);
		
		// Facebook:
		if (Manager<FacebookManager>.Instance.IsLoggedIn && Manager<FacebookManager>.Instance.LoggedInUser != null)
			saveData.SetIf("UserID", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID, Manager<FacebookManager>.Instance.IsLoggedIn);
		
		// Do Save encoding:
		Manager<DataManager>.Instance.GetData(saveData);
		Manager<LevelManager>.Instance.GetData(saveData);
		Manager<StoreManager>.Instance.GetData(saveData);
		Manager<LeaderboardManager>.Instance.GetData(saveData);
		Manager<NotificationManager>.Instance.GetData(saveData);
		Manager<AnalyticsManager>.Instance.GetData(saveData);
		Manager<StockManager>.Instance.GetData(saveData);		
		Manager<StarterPackManager>.Instance.GetData(saveData);
		Manager<ThemeEventManager>.Instance.GetData(saveData);
		Manager<StartOfGameMessageManager>.Instance.GetData(saveData);
		Manager<SubscriptionManager>.Instance.GetData(saveData);
		Manager<FacebookManager>.Instance.GetData(saveData);
		Manager<InAppPurchaseManager>.Instance.GetData(saveData);
		Manager<ChatManager>.Instance.GetData(saveData);
		Manager<ParseManager>.Instance.GetData(saveData);
		Manager<VoucherManager>.Instance.GetData(saveData);
		
		// Do System encoding, first - to prepare data for the ItemSystem:
		Manager<GameManager>.Instance.FishSystem.GetData(saveData);
		Manager<GameManager>.Instance.InsectSystem.GetData(saveData);
		Manager<GameManager>.Instance.BankSystem.GetData(saveData);
		
		// Do System encoding, second - do not change the order of these:
		Manager<GameManager>.Instance.MuseumSystem.GetList(saveData);
		Manager<GameManager>.Instance.EntitySystem.GetData(saveData);
		Manager<GameManager>.Instance.PlantSystem.GetData(saveData);
		Manager<GameManager>.Instance.StructureSystem.GetData(saveData);
		Manager<GameManager>.Instance.ItemSystem.GetData(saveData);
		Manager<GameManager>.Instance.HoleSystem.GetData(saveData);
		Manager<GameManager>.Instance.WorldSystem.GetData(saveData);
		// Each collection is stored under its own ID as a top-level key, and SetData reads it back
		// by the same collection.ID. Renaming an ID leaves the saved contents unread.
		foreach (ItemCollection collection in Manager<GameManager>.Instance.ItemSystem.Collections.Values)
			collection.GetData(saveData);
		Manager<EventManager>.Instance.GetData(saveData);
		
		// Do Gameplay encoding:
		Manager<TutorialManager>.Instance.GetData(saveData);
		Manager<QuestManager>.Instance.GetData(saveData);
		Manager<DailyRewardManager>.Instance.GetData(saveData);
		Manager<AchievementsManager>.Instance.GetData(saveData);
		Manager<DailyChallengeManager>.Instance.GetData(saveData);
		
		return Json.encode(saveData);
	}
	
	/// <summary>
	/// Rereads the stored record when a new day starts. Only DailyRewardManager is restored from
	/// it; the other systems keep their in-memory state and only get their daily refresh and
	/// inactivity handling.
	/// </summary>
	private static void RefreshData(string data)
	{
		data = FixCorruptSaveGame(data);
		
		saveData = Json.decode(data).ToHashtable();
		if (saveData.IsEmpty())
		{
			brokenSaveData = data;
			return;
		}
		
		Manager<StartOfGameMessageManager>.Instance.UpdateActiveStartOfGameMessages(false);

		if (Manager<SubscriptionManager>.Instance.IsSubscribed)
		{
			Manager<SubscriptionManager>.Instance.WeeklyRewards.HandleWeeklyRewards(false);
		}
		
		// @REFRESH
		Manager<GameManager>.Instance.FishSystem.Refresh();
		Manager<GameManager>.Instance.InsectSystem.Refresh();
		Manager<DailyRewardManager>.Instance.SetData(saveData.GetHashtable("DailyRewardManager"));
		Manager<DailyChallengeManager>.Instance.Refresh();
		
		// Inactivity:
		Manager<GameManager>.Instance.EntitySystem.HandleInactivity();
		Manager<GameManager>.Instance.PlantSystem.HandleInactivity();
		Manager<GameManager>.Instance.ItemSystem.HandleInactivity();
		Manager<DataManager>.Instance.PlayerData.House.HandleInactivity ();
		
		lastLoadDate = TimeData.DateAndTime;
		// lastLoadDate is set to now before saving, so RefreshGame does nothing again until the
		// date changes.
		SaveGame();
		
		// @REFRESH - refresh daily quests and misc:
		Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.RefreshDailies());
		
		// Clearing comes after SaveGame because GetData writes into this same table.
		saveData.Clear();
	}
	
	/// <summary>
	/// Sets the save data from a string.
	/// </summary>
	/// <param name="data">Data.</param>
	private static void SetData(string data)
	{
		if(BuildProfile.Instance.HandleDebugging)
			UnityEngine.Debug.Log(data);
		
		// brokenSaveData, if set below, holds this trimmed text rather than the raw record.
		data = FixCorruptSaveGame(data);
		
		saveData = Json.decode(data).ToHashtable();
		// An empty table after decoding counts as a broken save. The text is kept in
		// brokenSaveData and no manager is touched, so the game keeps its unloaded state.
		if (saveData.IsEmpty())
		{
			brokenSaveData = data;
			return;
		}
								
		// Update time data:
		lastSaveDate = saveData.Get("Date");
		lastLoadDate = saveData.Get("LoadDate");
		
		if (string.IsNullOrEmpty(lastSaveDate))
			lastSaveDate = TimeData.DateAndTime;
		if (string.IsNullOrEmpty(lastLoadDate))
			lastLoadDate = TimeData.DateAndTime;

		// Load sessions:
		numberOfSessions = StringToInt(0, saveData.Get("Sessions"));

		// Do Save decoding, first:
		Manager<DataManager>.Instance.SetData(saveData.GetHashtable("DataManager"));
		Manager<LevelManager>.Instance.SetData(saveData.GetHashtable("LevelManager"));
		Manager<StoreManager>.Instance.SetData(saveData.GetHashtable("StoreManager"));
		Manager<LeaderboardManager>.Instance.SetData(saveData.GetHashtable("LeaderboardManager"));
		Manager<NotificationManager>.Instance.SetData(saveData.GetHashtable("NotificationManager"));
		Manager<AnalyticsManager>.Instance.SetData(saveData.GetHashtable("AnalyticsManager"));		
		Manager<StockManager>.Instance.SetData(saveData.GetHashtable("StockManager"));		
		Manager<StarterPackManager>.Instance.SetData(saveData.GetHashtable("StarterPackManager"));
		Manager<ThemeEventManager>.Instance.SetData(saveData.GetHashtable("ThemeEventManager"));
		Manager<StartOfGameMessageManager>.Instance.SetData(saveData.GetHashtable("StartOfGameMessageManager"));
		Manager<SubscriptionManager>.Instance.SetData(saveData.GetHashtable("SubscriptionManager"));
		Manager<FacebookManager>.Instance.SetData(saveData.GetHashtable("FacebookManager"));
		Manager<InAppPurchaseManager>.Instance.SetData(saveData.GetHashtable("InAppPurchaseManager"));
		Manager<ChatManager>.Instance.SetData(saveData.GetHashtable("ChatManager"));
		Manager<ParseManager>.Instance.SetData(saveData.GetHashtable("ParseManager"));
		Manager<VoucherManager>.Instance.SetData(saveData.GetHashtable("VoucherManager"));
		
		// Do Save decoding, second - only for Encyclopaedia and restoring achievements:
		Manager<GameManager>.Instance.FishSystem.SetData(saveData.GetHashtable("FishSystem"));
		Manager<GameManager>.Instance.InsectSystem.SetData(saveData.GetHashtable("InsectSystem"));

		// Do Save decoding, third:
		Manager<GameManager>.Instance.BankSystem.SetData(saveData.GetHashtable("BankSystem"));
		Manager<GameManager>.Instance.MuseumSystem.SetList(saveData.GetArrayList("MuseumSystem"));
		
		// Do Save decoding, fourth - do not change the order of these:
		Manager<GameManager>.Instance.EntitySystem.SetData(saveData.GetHashtable("EntitySystem"));
		Manager<GameManager>.Instance.PlantSystem.SetData(saveData.GetHashtable("PlantSystem"));
		Manager<GameManager>.Instance.StructureSystem.SetData(saveData.GetHashtable("StructureSystem"));
		Manager<GameManager>.Instance.ItemSystem.SetData(saveData.GetHashtable("ItemSystem"));
		Manager<GameManager>.Instance.HoleSystem.SetData(saveData.GetHashtable("HoleSystem"));
		Manager<GameManager>.Instance.WorldSystem.SetData(saveData.GetArrayList("NPCs"));
		foreach (ItemCollection collection in Manager<GameManager>.Instance.ItemSystem.Collections.Values)
			collection.SetList(saveData.GetArrayList(collection.ID));
		Manager<DataManager>.Instance.PlayerData.Stamina.UpdateStamina();
		Manager<EventManager>.Instance.SetData(saveData.GetHashtable("EventManager"));
		
		// Do Save decoding, fifth (last):
		Manager<TutorialManager>.Instance.SetData(saveData.GetHashtable("TutorialManager"));
		Manager<QuestManager>.Instance.SetData(saveData.GetHashtable("QuestManager"));
		Manager<DailyRewardManager>.Instance.SetData(saveData.GetHashtable("DailyRewardManager"));
		Manager<AchievementsManager>.Instance.SetData(saveData.GetHashtable("AchievementsManager"));
		Manager<DailyChallengeManager>.Instance.SetData(saveData.GetHashtable("DailyChallengeManager"));
		
		// Update all legacy framework - all structures that have not been updated:
		Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(s => !s.HasBeenUpdated).ForEach(s => s.InitializeObject());				
		Manager<GameManager>.Instance.StructureSystem.PlayerHouse.UpdateInterior();
		
		// Inactivity:
		Manager<GameManager>.Instance.EntitySystem.HandleInactivity();
		Manager<GameManager>.Instance.PlantSystem.HandleInactivity();
		Manager<GameManager>.Instance.ItemSystem.HandleInactivity();		
		Manager<DataManager>.Instance.PlayerData.House.HandleInactivity ();
		
		// Handle starter packs:
		Manager<StarterPackManager>.Instance.UpdateStarterPacks();
		
		// Make sure that all quest items exist:
		Manager<GameManager>.Instance.ItemSystem.ValidateQuestItems();
		
		// Make sure the move tool exists once the farming quest is complete:
		if (Manager<QuestManager>.Instance.QuestTrees.Find(t => t.QuestGiver == NPC.NPCType.Moose).Quests.Find(q => q.DialogID == "Farming").Complete)
			if (Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find (o => o.ID == "MOVE_TOOL") == null)
				Manager<GameManager>.Instance.ItemSystem.CreateStoredItem("MOVE_TOOL", 1, false, true, false, FeedbackMessage.MessageTypes.ItemTransferred);
		
		// Drops the decoded table once every system has copied its part, so the next GetData
		// starts from an empty table.
		saveData.Clear();
	}
	
	// Any save data errors should be handled here:
	private static string FixCorruptSaveGame(string data)
	{
		// Game is saving superfluous data at some point when a new quest is defined, this solves the issue:
		while (data.Contains("QuestActions"))
		{	
			// Cuts from the "QuestActions" key up to the first ',' or ']' after it, taking the
			// comma too when the scan stops on one. For example, "A":1,"QuestActions":{},"B":2
			// becomes "A":1,"B":2. Replace removes every identical copy of that slice at once, and
			// the loop repeats until no "QuestActions" text is left.
			int start = data.IndexOf("\"QuestActions\":{");
			int end = start;
			while (data[end] != ',' && data[end] != ']')
				end++;
			
			data = data.Replace(data.Substring(start, end - start + (data[end] == ',' ? 1 : 0)), string.Empty);
		}
		
		return data;
	}
	
	/// <summary>
	/// Creates a new game.
	/// </summary>
	public static void NewGame()
	{
		// New game:
		Manager<WorldManager>.Instance.NewGame();
		Manager<TutorialManager>.Instance.NewGame();
		Manager<DataManager>.Instance.NewGame();
		Manager<LevelManager>.Instance.SetLevel();
		Manager<GameManager>.Instance.EntitySystem.NewGame();
		Manager<GameManager>.Instance.PlantSystem.NewGame();
		Manager<GameManager>.Instance.StructureSystem.NewGame();
		Manager<GameManager>.Instance.ItemSystem.NewGame();
		Manager<NotificationManager>.Instance.NewGame();
		Manager<StockManager>.Instance.NewGame();
		Manager<StartOfGameMessageManager>.Instance.NewGame();
		Manager<DailyRewardManager>.Instance.NewGame();
		Manager<DailyChallengeManager>.Instance.NewGame();
		
		firstSession = true;
	}
	
	/// <summary>
	/// Loads the game.
	/// </summary>
	public static bool LoadGame()
	{
		// Only the active slot is read, while HasSaveData checks all three. This returns true even
		// when decoding fails; callers check BrokenSaveGame for that.
		if (HandleData.HasKey(ActiveSaveId))
		{
			SetData(GetString(ActiveSaveId));
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Refreshes the game.
	/// </summary>
	public static void RefreshGame()
	{
		// Runs only when the last load was not today and a record exists, e.g. when play resumes
		// on a later day.
		if (!TimeData.IsToday(lastLoadDate) && HandleData.HasKey(ActiveSaveId))
			RefreshData(GetString(ActiveSaveId));
	}
	
	/// <summary>
	/// Saves the game.
	/// </summary>
	public static void SaveGame()
	{
		// Nothing is written while the profile disables saving or the intro tutorial runs, so no
		// state from the intro is stored.
		if (BuildProfile.Instance.HandleSaveData && !Manager<TutorialManager>.Instance.IntroTutorial)
		{
			SetString(ActiveSaveId, GetData());	
			Manager<ParseManager>.Instance.DataChanged = true;
			
			Synchronize();
		}
	}
	#endregion
	
	#region Methods - Generics
	/// <summary>
	/// Tells the device to synchronize itself.
	/// </summary>
	public static void Synchronize(string saveId = null)
	{
		if (string.IsNullOrEmpty(saveId))
			saveId = ActiveSaveId;
		
		// The save layer (PlayerPrefs, or the store's cloud sync on top of it) writes every modified
		// pref, not only the given slot.
		CloudSyncBase.Instance.Synchronize();
	}
	
	/// <summary>
	/// Gets an int using a key.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	public static int GetInt(string key)
	{
		// A missing key gives 0.
		return CloudSyncBase.Instance.GetInt(key);
	}
	
	/// <summary>
	/// Gets a string using a key.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public static string GetString(string key)
	{
		// A TextAsset supplied by the build profile for the key wins over PlayerPrefs; HasKey
		// checks in the same order.
		TextAsset ta = BuildProfile.Instance.OverrideSaveSlot(key);
		bool exists = ta.Exists();
		
		if (exists)
			return ta.text;
		else
			return CloudSyncBase.Instance.GetString(key);
	}
	
	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetInt(string key, int value)
	{
		CloudSyncBase.Instance.SetInt(key, value);
	}
	
	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetString(string key, string value)
	{
		CloudSyncBase.Instance.SetString(key, value);
	}
	
	/// <summary>
	/// Deletes the key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void DeleteKey(string key)
	{
		CloudSyncBase.Instance.DeleteKey(key);
	}
	
	/// <summary>
	/// Converts a vector formatted as: {x}, {y}, {z} in a string, to a vector.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The vector.</returns>
	public static Vector3 StringToVector(Vector3 original, string data)
	{
		if (string.IsNullOrEmpty(data))
			return original;
		
		string[] values = data.Split(new char[]{','});
		// Anything but exactly three parts returns original: "1,2,3" gives (1,2,3) and "1,2" gives
		// original. A non-numeric part makes float.Parse throw; parsing uses the invariant culture,
		// as VectorExtensions writes.
		return (values.Length == 3) ? new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture)) : original;
	}
	/// <summary>
	/// Converts a vector formatted as: {x}, {y}, in a string, to a vector.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The vector.</returns>
	public static Vector2 StringToVector(Vector2 original, string data)
	{
		if (string.IsNullOrEmpty(data))
			return original;
		
		string[] values = data.Split(new char[]{','});
		// Anything but exactly two parts returns original, e.g. "4,5" gives (4,5) and "4" gives
		// original.
		return (values.Length == 2) ? new Vector2(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture)) : original;
	}
	/// <summary>
	/// Converts a string to an int.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The string as an int.</returns>
	public static int StringToInt(int original, string data)
	{
		// Fractions round to the nearest int, with .5 going to the even value: "3.6" gives 4 and
		// "2.5" gives 2. Non-numeric text makes float.Parse throw.
		return (string.IsNullOrEmpty(data)) ? original : Mathf.RoundToInt(float.Parse(data));
	}
	/// <summary>
	/// Converts a string to a float.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The string as a float.</returns>
	public static float StringToFloat(float original, string data)
	{
		return (string.IsNullOrEmpty(data)) ? original : float.Parse(data);
	}
	/// <summary>
	/// Converts a string to a double.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The string as a double.</returns>
	public static double StringToDouble(double original, string data)
	{
		return (string.IsNullOrEmpty(data)) ? original : double.Parse(data);
	}
	/// <summary>
	/// Converts a string to a boolean.
	/// </summary>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <returns>The string as a bool.</returns>
	public static bool StringToBool(bool original, string data)
	{
		// Only "true" in any letter case gives true; any other non-empty text gives false, not
		// original.
		return (string.IsNullOrEmpty(data)) ? original : data.ToUpper() == "TRUE";
	}
	
	/// <summary>
	/// Converts a string to an enum.
	/// </summary>
	/// <returns>The enum.</returns>
	/// <param name="original">Original value to fall back on.</param>
	/// <param name="data">Data to convert.</param>
	/// <typeparam name="T">Enum type to convert to.</typeparam>
	public static T StringToEnum<T>(T original, string data)
	{
		// Unknown names and names in the wrong letter case return original instead of making
		// Enum.Parse throw.
		if (string.IsNullOrEmpty(data) || !Enum.IsDefined(typeof(T), data))
			return original;
		
		return (T)Enum.Parse(typeof(T), data);
	}
	#endregion
	
	#region Methods - Generics
	/// <summary>
	/// Yes, No or Maybe... - is there an active save slot.
	/// </summary>
	/// <returns>If the key exists, or not.</returns>
	/// <param name="key">Key.</param>
	public static bool HasKey(string key)
	{
		// With both profile flags off every key reads as missing, so HasSaveData is false and
		// FirstSession is true.
		if (!BuildProfile.Instance.HandleSaveData && !BuildProfile.Instance.LoadLastData)
			return false;
		
		if (BuildProfile.Instance.OverrideSaveSlot(key).Exists())
			return true;
		
		return CloudSyncBase.Instance.HasKey(key);
	}
	
	/// <summary>
	/// Deletes all data.
	/// </summary>
	public static void DeleteAllData()
	{
		PlayerPrefs.DeleteAll();
	}
	#endregion
	#endregion
}
