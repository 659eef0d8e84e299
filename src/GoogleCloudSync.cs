/*
 * Google Play backend that writes every value to PlayerPrefs and mirrors it into two cloud slots:
 * slot 0 holds one string and slot 1 holds one int. Setters record the key as pending, and
 * SaveToCloud uploads the pending keys and clears them. Reads merge the cloud and local copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class GoogleCloudSync : CloudSync<GoogleCloudSync>
{
	/// <summary>
	/// Maps a slot number to the PlayerPrefs key last written since the last upload; a later key
	/// replaces an earlier one in the same slot.
	/// </summary>
	private Dictionary<int, string> slots = new Dictionary<int, string>();

	public const float CloudsyncTimeout = 40f;

	private bool playedReceived;

	private bool statesLoaded;

	public bool StatesLoaded => statesLoaded;

	public bool PlayedReceived => playedReceived;

	protected override void Initialize()
	{
		// Delegate.Combine adds these handlers to the plugin's static events instead of replacing
		// any handlers already attached.
		GoogleCloudManager.ActionAllStatesLoaded = (Action<GoogleCloudResult>)Delegate.Combine(GoogleCloudManager.ActionAllStatesLoaded, new Action<GoogleCloudResult>(OnAllLoaded));
		GoogleCloudManager.ActionStateLoaded = (Action<GoogleCloudResult>)Delegate.Combine(GoogleCloudManager.ActionStateLoaded, new Action<GoogleCloudResult>(OnLoaded));
		GoogleCloudManager.ActionStateResolved = (Action<GoogleCloudResult>)Delegate.Combine(GoogleCloudManager.ActionStateResolved, new Action<GoogleCloudResult>(OnResolved));
		GoogleCloudManager.ActionStateUpdated = (Action<GoogleCloudResult>)Delegate.Combine(GoogleCloudManager.ActionStateUpdated, new Action<GoogleCloudResult>(OnUpdated));
		GoogleCloudManager.ActionStateConflict = (Action<GoogleCloudResult>)Delegate.Combine(GoogleCloudManager.ActionStateConflict, new Action<GoogleCloudResult>(OnConflict));
		GooglePlayManager.ActionPlayerReceived = (Action<GooglePlayerTemplate>)Delegate.Combine(GooglePlayManager.ActionPlayerReceived, new Action<GooglePlayerTemplate>(OnReceivedPlayer));
	}

	private void OnReceivedPlayer(GooglePlayerTemplate player)
	{
		playedReceived = true;
		Debug.Log(string.Format("Google Player received. Logged in with account: " + GooglePlayManager.instance.currentAccount));
	}

	private void OnConflict(GoogleCloudResult result)
	{
		// Settles a conflict by sending the result's own stateData and resolvedVersion back,
		// keeping whatever data came with the conflict.
		GoogleCloudManager.instance.resolveState(result.stateKey, result.stateData, result.resolvedVersion);
	}

	private void OnUpdated(GoogleCloudResult obj)
	{
	}

	private void OnResolved(GoogleCloudResult obj)
	{
	}

	private void OnLoaded(GoogleCloudResult obj)
	{
	}

	private void OnAllLoaded(GoogleCloudResult obj)
	{
		statesLoaded = true;
		Debug.Log("[OnAllLoaded] States loaded: " + GoogleCloudManager.instance.states.Count);
	}

	public override void Synchronize()
	{
		PlayerPrefs.Save();
	}

	public override void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		// Marks this key as the pending int, so SaveToCloud uploads it and GetInt reads it from
		// PlayerPrefs until then.
		if (!slots.ContainsKey(1))
		{
			slots.Add(1, key);
		}
		else
		{
			slots[1] = key;
		}
	}

	public override int GetInt(string key)
	{
		// When slot 1 exists and no local write for this key is pending, the key is ignored and the
		// first 4 bytes are read in BitConverter's byte order, the layout SaveToCloud writes.
		return (!GoogleCloudManager.instance.states.ContainsKey(1) || (slots.ContainsKey(1) && slots[1] == key)) ? PlayerPrefs.GetInt(key) : BitConverter.ToInt32(GoogleCloudManager.instance.states[1], 0);
	}

	public override void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		if (!slots.ContainsKey(0))
		{
			slots.Add(0, key);
		}
		else
		{
			slots[0] = key;
		}
	}

	public override string GetString(string key)
	{
		// Slot 0 is read whatever the key is; a missing slot gives an empty string, and stored
		// bytes are decoded as UTF-8.
		string cloudData = ((!GoogleCloudManager.instance.states.ContainsKey(0)) ? string.Empty : global::System.Text.Encoding.UTF8.GetString(GoogleCloudManager.instance.states[0]));
		string localData = PlayerPrefs.GetString(key, string.Empty);
		// When both copies exist, each is parsed as JSON and their Date fields are compared by
		// ticks. A newer cloud copy wins, a newer local copy is uploaded to slot 0 and returned,
		// and equal dates return the cloud copy.
		if (!string.IsNullOrEmpty(cloudData) && !string.IsNullOrEmpty(localData))
		{
			Hashtable cloudSave = Json.decode(cloudData).ToHashtable();
			Hashtable localSave = Json.decode(localData).ToHashtable();
			DateTime cloudDate = Convert.ToDateTime(cloudSave["Date"]);
			DateTime localDate = Convert.ToDateTime(localSave["Date"]);
			if (cloudDate.Ticks > localDate.Ticks)
			{
				Debug.Log("[GoogleCloudSync] Loading cloud data since local data is out of date");
				return cloudData;
			}
			if (cloudDate.Ticks < localDate.Ticks)
			{
				GoogleCloudManager.instance.updateState(0, global::System.Text.Encoding.UTF8.GetBytes(localData));
				Debug.Log("[GoogleCloudSync] (GetString) Saved to cloud because local is newer than cloud data");
				return localData;
			}
			Debug.Log("[GoogleCloudSync] (GetString) Loading from the cloud. (local and cloud are the same)");
			return cloudData;
		}
		if (!string.IsNullOrEmpty(cloudData))
		{
			Debug.Log("[GoogleCloudSync] (GetString) Loading cloud data since no local");
			return cloudData;
		}
		if (!string.IsNullOrEmpty(localData))
		{
			GoogleCloudManager.instance.updateState(0, global::System.Text.Encoding.UTF8.GetBytes(localData));
			Debug.Log("[GoogleCloudSync] (GetString) Saved to cloud because cloud data doesn't exist");
		}
		return localData;
	}

	public override bool HasKey(string key)
	{
		// Returns true whenever either cloud slot exists, even for a key that was never written.
		return PlayerPrefs.HasKey(key) || GoogleCloudManager.instance.states.ContainsKey(0) || GoogleCloudManager.instance.states.ContainsKey(1);
	}

	public override void DeleteKey(string key)
	{
		// Removes only the local value; the cloud slots and pending entries stay.
		PlayerPrefs.DeleteKey(key);
	}

	private void SaveToCloud()
	{
		foreach (KeyValuePair<int, string> slot in slots)
		{
			switch (slot.Key)
			{
			case 0:
				// Strings go up as UTF-8 and ints as BitConverter bytes, the layouts the getters
				// decode. Each value is reread from PlayerPrefs, so the latest local write is what
				// gets sent.
				GoogleCloudManager.instance.updateState(0, global::System.Text.Encoding.UTF8.GetBytes(PlayerPrefs.GetString(slot.Value)));
				Debug.Log("[GoogleCloudSync] SaveToCloud string!");
				break;
			case 1:
				GoogleCloudManager.instance.updateState(1, BitConverter.GetBytes(PlayerPrefs.GetInt(slot.Value)));
				Debug.Log("[GoogleCloudSync] SaveToCloud int!");
				break;
			}
		}
		// Once this is cleared, GetInt falls back to the cloud int until the next SetInt.
		slots.Clear();
	}
}
