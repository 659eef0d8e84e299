/*
 * Default storage backend that forwards each get, set, key check and delete to Unity's
 * PlayerPrefs, with Synchronize flushing them through PlayerPrefs.Save.
 */
using UnityEngine;

public class CloudSyncBase : MonoBehaviour
{
	private static CloudSyncBase instance;

	private static bool _savePaused;

	public static CloudSyncBase Instance => instance;

	public static bool SavePaused => _savePaused;

	protected virtual void Awake()
	{
		// Every subclass's Awake reaches here, so Instance points at whichever backend woke last.
		instance = this;
	}

	public static void Resume()
	{
		_savePaused = false;
	}

	/// <summary>
	/// Only sets a static flag read through SavePaused; none of this class's storage methods check
	/// it.
	/// </summary>
	public static void Pause()
	{
		_savePaused = true;
	}

	public virtual bool IsReady()
	{
		return true;
	}

	public virtual void Synchronize()
	{
		PlayerPrefs.Save();
	}

	public virtual void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public virtual int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public virtual void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public virtual string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public virtual bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public virtual void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
}
