/*
 * Spawns store- and platform-specific child objects when the singleton wakes, based on
 * BuildProfile's platform and store type. On Android it starts push notifications unless the
 * device looks like a Kindle, and it adds the Google prefab for Google Play. A Steam store adds
 * the Steam prefab, and every spawned object is parented under this one.
 */
using System;
using UnityEngine;
public class PlatformManager : SA_Singleton<PlatformManager>
{
	[SerializeField]
	private GameObject steamPrefab;
	[SerializeField]
	private GameObject googlePrefab;
	private bool initialized;

	private void Awake()
	{
		// The two checks are independent, so an Android build whose store is Steam gets both
		// the Android and the Steam components.
		if (BuildProfile.Instance.Platform == BuildProfile.BuildPlatform.Android)
		{
			this.InititializeAndroidComponents();
		}
		if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.Steam)
		{
			this.InitializeSteamComponents();
		}
	}

	private void Start()
	{
	}

	private void InitializeSteamComponents()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.steamPrefab);
		if (gameObject != null)
		{
			gameObject.transform.parent = base.transform;
		}
	}

	private void InititializeAndroidComponents()
	{
		// The Kindle check is a substring match on SystemInfo.deviceModel, so any model containing
		// "Amazon" skips push setup.
		if (!this.IsKindle())
		{
			SA_Singleton<GoogleCloudMessageService>.instance.InitParsePushNotifications();
		}
		GameObject gameObject = null;
		BuildProfile.StoreType storeVersion = BuildProfile.Instance.StoreVersion;
		// Any other store type leaves gameObject null, so nothing is spawned or parented.
		if (storeVersion == BuildProfile.StoreType.GooglePlay)
		{
			gameObject = (GameObject)UnityEngine.Object.Instantiate(this.googlePrefab);
		}
		if (gameObject != null)
		{
			gameObject.transform.parent = base.transform;
		}
	}

	public bool IsKindle()
	{
		return SystemInfo.deviceModel.Contains("Amazon");
	}
}
