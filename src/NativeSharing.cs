/*
 * Keeps a table of package-name patterns per share target, with an installed flag for each, and
 * forwards share and mail requests to AndroidSocialGate. The constructor registers AllApps with an
 * empty pattern, and Start marks it installed. Share looks up the pattern first. It only continues
 * when the platform also has an entry in SharePlatformsInstalled. It then picks the image or
 * text-only intent overload depending on the texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class NativeSharing : SA_Singleton<NativeSharing>
{
	public enum SharePlatform
	{
		AllApps
	}

	public readonly Dictionary<NativeSharing.SharePlatform, bool> SharePlatformsInstalled;

	public readonly Dictionary<NativeSharing.SharePlatform, string> SharePlatforms;

	public NativeSharing()
	{
		this.SharePlatformsInstalled = new Dictionary<NativeSharing.SharePlatform, bool>();
		this.SharePlatforms = new Dictionary<NativeSharing.SharePlatform, string>();
		this.SharePlatforms.Add(NativeSharing.SharePlatform.AllApps, string.Empty);
	}

	public void Start()
	{
		foreach (KeyValuePair<NativeSharing.SharePlatform, string> entry in this.SharePlatforms)
		{
			if (entry.Key == NativeSharing.SharePlatform.AllApps)
			{
				this.SharePlatformsInstalled.Add(entry.Key, true);
			}
		}
	}

	public static bool HasInstalled(NativeSharing.SharePlatform platform)
	{
		bool result;
		// Returns false both when the platform has no entry, for example before Start runs, and
		// when its flag is false.
		return SA_Singleton<NativeSharing>.instance.SharePlatformsInstalled.TryGetValue(platform, out result) && result;
	}

	public static void Share(NativeSharing.SharePlatform platform, string caption, string content, Texture2D texture = null)
	{
		string packageNamePattern = string.Empty;
		if (SA_Singleton<NativeSharing>.instance.SharePlatforms.TryGetValue(platform, out packageNamePattern))
		{
			bool installed = false;
			// Only the entry's presence is tested, so Share does nothing until Start has filled
			// SharePlatformsInstalled.
			if (SA_Singleton<NativeSharing>.instance.SharePlatformsInstalled.TryGetValue(platform, out installed))
			{
				if (texture != null)
				{
					AndroidSocialGate.StartShareIntent(caption, content, texture, packageNamePattern);
				}
				else
				{
					AndroidSocialGate.StartShareIntent(caption, content, packageNamePattern);
				}
			}
		}
	}

	public void SendMail(string caption, string content, string subject, string recipients, Texture2D texture = null)
	{
		AndroidSocialGate.SendMail(caption, content, subject, recipients, texture);
	}
}
