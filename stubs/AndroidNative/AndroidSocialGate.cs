// Stand-in for AndroidSocialGate (Stan's Assets Android Native plug-in): the Android share and mail sheets; there is no app to share to here, so nothing opens.
using UnityEngine;

public static class AndroidSocialGate {
	public static void StartShareIntent(string caption, string message, string packageNamePattern = "") {
	}

	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "") {
	}

	public static void SendMail(string caption, string message, string subject, string recipients, Texture2D texture = null) {
	}
}
