// Stand-in for AndroidSocialGate (Stan's Assets Android Native plug-in): the Android share and mail sheets; there is no app to share to here, so nothing opens; a share is a line in the log.
using UnityEngine;

public static class AndroidSocialGate {
	public static void StartShareIntent(string caption, string message, string packageNamePattern = "") {
		Debug.Log("[Share] " + caption + ": " + message);
	}

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "") {
		Debug.Log("[Share] " + caption + ": " + message + " with a " + texture.width + "x" + texture.height + " image");
	}

	public static void SendMail(string caption, string message, string subject, string recipients, Texture2D texture = null) {
	}
}
