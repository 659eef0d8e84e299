/*
 * Amazon storage backend whose overrides all pass straight to the PlayerPrefs-based base class, so
 * values stay local; Initialize does nothing.
 */
using UnityEngine;

public class AmazonCloudSync : CloudSync<AmazonCloudSync>
{
	public enum State
	{
		Uninitialized = 0,
		Available = 1,
		NotAvailable = 2
	}

	/// <summary>
	/// Static status that starts as Uninitialized; no code in this class ever changes it.
	/// </summary>
	public static State CurrentState = State.Uninitialized;

	protected override void Initialize()
	{
	}

	public override void Synchronize()
	{
		base.Synchronize();
	}

	public override void SetInt(string key, int value)
	{
		base.SetInt(key, value);
	}

	public override int GetInt(string key)
	{
		return base.GetInt(key);
	}

	public override void SetString(string key, string value)
	{
		base.SetString(key, value);
	}

	public override string GetString(string key)
	{
		return base.GetString(key);
	}

	public override bool HasKey(string key)
	{
		return base.HasKey(key);
	}

	public override void DeleteKey(string key)
	{
		base.DeleteKey(key);
	}
}
