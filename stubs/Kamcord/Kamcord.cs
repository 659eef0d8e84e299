// Stand-in for Kamcord (the Kamcord gameplay recording plug-in): recording; it takes the calls and records nothing; its share view is a line in the log.
using System;
using UnityEngine;

public class Kamcord : MonoBehaviour {
	/// <summary>
	/// The app name set on the prefab; the default video title.
	/// </summary>
	public string appName;

	static bool recordingEnabled = true;
	static string videoTitle;

	public static event Action<bool> isEnabledChanged;

	/// <summary>
	/// Raised when the Kamcord view closes; no view ever opens here.
	/// </summary>
	public static event Action kamcordViewDidDisappear;

	#region Settings
	public static bool IsEnabled() {
		return recordingEnabled;
	}

	public static void Disable() {
		recordingEnabled = false;
		if (isEnabledChanged != null) {
			isEnabledChanged(false);
		}
	}

	public static void SetVideoFPS(uint fps) {
	}

	public static void SetMaximumVideoLength(uint seconds) {
	}

	public static void SetFacebookAppIDAndShareAuth(string facebookAppId, bool shareAuth) {
	}

	public static void SetFlushOnCopy(bool flushOnCopy) {
	}

	public static void SetVoiceOverlayEnabled(bool voiceOverlayEnabled) {
	}

	public static void SetVideoTitle(string title) {
		videoTitle = title;
	}
	#endregion

	#region Recording
	public static void StartRecording() {
	}

	public static void StopRecording() {
	}

	public static void Pause() {
	}

	public static void Resume() {
	}
	#endregion

	#region Views
	/// <summary>The recorder's own view, where the last video is shared: here it is only named in the log.</summary>
	public static void ShowView() {
		Debug.Log("[Kamcord] share view: " + videoTitle);
	}

	public static void ShowWatchView() {
	}
	#endregion
}
