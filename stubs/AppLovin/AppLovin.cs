// Stand-in for AppLovin (the AppLovin ads plug-in): no ad is available; a load or show sends "LOADFAILED" to the listener object, as the native SDK does.
using UnityEngine;

public static class AppLovin {
	const string EventMethod = "onAppLovinEventReceived";

	static string listenerName;

	public static void SetSdkKey(string sdkKey) {
	}

	/// <summary>
	/// Names the scene object whose onAppLovinEventReceived(string) gets the SDK's events.
	/// </summary>
	public static void SetUnityAdListener(string gameObjectName) {
		listenerName = gameObjectName;
	}

	public static void InitializeSdk() {
	}

	#region Availability
	public static bool HasPreloadedInterstitial() {
		return false;
	}

	public static bool IsPreloadedInterstitialVideo() {
		return false;
	}

	public static bool IsIncentInterstitialReady() {
		return false;
	}
	#endregion

	#region Loading and showing
	public static void PreloadInterstitial() {
		SendEvent("LOADFAILED");
	}

	public static void LoadRewardedInterstitial() {
		SendEvent("LOADFAILED");
	}

	public static void ShowInterstitial() {
		SendEvent("LOADFAILED");
	}

	public static void ShowRewardedInterstitial() {
		SendEvent("LOADFAILED");
	}
	#endregion

	static void SendEvent(string evt) {
		GameObject listener = string.IsNullOrEmpty(listenerName) ? null : GameObject.Find(listenerName);
		if (listener != null) {
			listener.SendMessage(EventMethod, evt, SendMessageOptions.DontRequireReceiver);
		}
	}
}
