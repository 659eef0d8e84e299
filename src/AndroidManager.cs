/*
 * On Android builds, Awake reads the store type from BuildProfile, instantiates the matching store
 * prefab and parents it under this object.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
	[SerializeField]
	private GameObject amazonPrefab;

	[SerializeField]
	private GameObject googlePrefab;

	private void Awake()
	{
		if (BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.Android)
		{
			return;
		}
		GameObject gameObject = null;
		switch (BuildProfile.Instance.StoreVersion)
		{
		case BuildProfile.StoreType.Amazon:
			gameObject = (GameObject)Object.Instantiate(amazonPrefab);
			break;
		case BuildProfile.StoreType.GooglePlay:
			gameObject = (GameObject)Object.Instantiate(googlePrefab);
			break;
		}
		// Store types other than Amazon and GooglePlay leave this null, so nothing is created.
		if (gameObject != null)
		{
			gameObject.transform.parent = base.transform;
		}
	}

	private void Start()
	{
	}
}
