using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps a copy of the save game of a logged in Facebook player on the game's server, so it can
/// be restored on another device. Uploads only happen while sync is allowed; a choice between a
/// local and a cloud save stops sync until it is settled.
/// </summary>
public class ParseManager : Manager<ParseManager>
{
	#region Fields
	/// <summary>
	/// Seconds between two automatic uploads of a changed save.
	/// </summary>
	[SerializeField] private float syncInterval = 60f;

	private bool dataChanged;
	private bool parseSyncAllowed = true;
	private bool synchronizing;
	private string lastSyncDate = string.Empty;
	#endregion

	#region Properties
	/// <summary>
	/// Set by every save; cleared once the save is uploaded.
	/// </summary>
	public bool DataChanged { get { return dataChanged; } set { dataChanged = value; } }

	private bool CanSync
	{
		get { return parseSyncAllowed && Manager<FacebookManager>.Instance.IsLoggedIn && Manager<FacebookManager>.Instance.LoggedInUser != null; }
	}
	#endregion

	#region Initialization
	public override void Initialize()
	{
		base.Initialize();

		AddURL("SaveObject", "parse_save_object");
		AddURL("SyncSaveGame", "parse_sync_savegame");

		// A pending choice between local and cloud save keeps sync off until it is made.
		parseSyncAllowed = HandleData.GetInt(HandleData.NEEDS_MANUAL_SYNC_ID) == 0;

		StartCoroutine(HandleSync());
	}

	private IEnumerator HandleSync()
	{
		while (true)
		{
			yield return new WaitForSeconds(syncInterval);
			SyncSaveGame();
		}
	}
	#endregion

	#region Sync
	public void AllowParseSync()
	{
		parseSyncAllowed = true;
	}

	public void StopParseSync()
	{
		parseSyncAllowed = false;
	}

	/// <summary>
	/// Uploads the save when it changed since the last upload and sync is allowed.
	/// </summary>
	public void SyncSaveGame()
	{
		if (dataChanged && CanSync && !synchronizing)
			Synchronize(true, null, null);
	}

	/// <summary>
	/// Uploads the active save of the logged in player. With checkConflict the server refuses a
	/// save older than its own, and the player chooses between the two (ChooseSaveGamePopup).
	/// onComplete runs after a successful upload, onFailed after an error (the server may not be
	/// reachable).
	/// </summary>
	public void Synchronize(bool checkConflict, Action onComplete, Action onFailed)
	{
		if (Manager<FacebookManager>.Instance.LoggedInUser == null)
		{
			if (onFailed != null)
				onFailed();
			return;
		}

		StartCoroutine(SynchronizeRoutine(checkConflict, onComplete, onFailed));
	}

	private IEnumerator SynchronizeRoutine(bool checkConflict, Action onComplete, Action onFailed)
	{
		synchronizing = true;

		WWW www = CreateConnection("SyncSaveGame", new Dictionary<string, object> {
			{ "profileId", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID },
			{ "checkConflict", checkConflict ? 1 : 0 },
			{ "date", HandleData.LastSaveDate },
			{ "data", HandleData.GetString(HandleData.ActiveSaveId) }
		});

		yield return www;
		synchronizing = false;

		if (HasError(www, "[ParseManager.Synchronize]"))
		{
			if (onFailed != null)
				onFailed();
			yield break;
		}

		// With checkConflict the server refuses a save older than its own and answers with its
		// save instead of "OK": sync stops until the player chooses one of the two.
		if (checkConflict && www.text != "OK")
		{
			HandleData.SetInt(HandleData.NEEDS_MANUAL_SYNC_ID, 1);
			StopParseSync();
			((ChooseSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup")).AssignSaveGames(HandleData.GetString(HandleData.ActiveSaveId), www.text);
			Manager<MenuManager>.Instance.Set<Popup>("ChooseSaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide);
			yield break;
		}

		dataChanged = false;
		lastSyncDate = TimeData.DateAndTime;

		if (onComplete != null)
			onComplete();
	}

	/// <summary>
	/// Stores an object of the class on the server (e.g. a backup of a save game); onComplete runs
	/// only when it was stored.
	/// </summary>
	public void Save(string objectClass, Dictionary<string, object> data, Action onComplete)
	{
		StartCoroutine(SaveRoutine(objectClass, data, onComplete));
	}

	private IEnumerator SaveRoutine(string objectClass, Dictionary<string, object> data, Action onComplete)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>(data);
		parameters["class"] = objectClass;

		WWW www = CreateConnection("SaveObject", parameters);
		yield return www;

		if (!HasError(www, "[ParseManager.Save]") && onComplete != null)
			onComplete();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		lastSyncDate = Manager<ParseManager>.saveData.Get("LastSyncDate");
	}

	public override void GetData(Hashtable data)
	{
		Manager<ParseManager>.saveData.SetIf("LastSyncDate", lastSyncDate, !string.IsNullOrEmpty(lastSyncDate));
		base.GetData(data);
	}
	#endregion
}
