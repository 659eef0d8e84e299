// Stand-in for Kamcord (the Kamcord gameplay recording plug-in): recording; it takes the calls and records nothing.
using System;
using UnityEngine;

public class Kamcord : MonoBehaviour {
	/// <summary>
	/// The app name set on the prefab; the default video title.
	/// </summary>
	public string appName;

	static bool recordingEnabled = true;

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
	public static void ShowView() {
	}

	public static void ShowWatchView() {
	}
	#endregion
}
