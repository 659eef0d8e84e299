/*
 * Generic singleton layer: Awake notes whether a T instance already existed, then always
 * overwrites the static reference with this object; Start runs Initialize only on the first one
 * and warns otherwise.
 */
using UnityEngine;

public abstract class CloudSync<T> : CloudSyncBase where T : CloudSync<T>
{
	private static T instance;

	private bool canInitialize;

	protected abstract void Initialize();

	public static T Instance => CloudSync<T>.instance;

	protected override void Awake()
	{
		base.Awake();
		canInitialize = (Object)CloudSync<T>.instance == null;
		CloudSync<T>.instance = (T)this;
	}

	private void Start()
	{
		if (canInitialize)
		{
			Initialize();
		}
		else
		{
			Debug.LogWarning("Unable to Initialize " + this + ". Because the instance " + CloudSync<T>.instance + " is already assigned.");
		}
	}
}
