/*
 * Classifies the running platform into one Devices flag and exposes group checks such as Desktop,
 * Mobile and Tablet built from it. Initialize must run first. Until it does, and on iPhone
 * players, whose case assigns nothing, the value stays Editor. On Android the phone or tablet
 * split comes from the display's natural orientation. That orientation is read through JNI calls
 * to the current activity's window manager and configuration, which are cached in static fields
 * after the first call.
 */
using System;
using UnityEngine;

public class DeviceData
{
	#region Definitions
	[Flags] public enum Devices {
		Editor = 1,
		Windows = 2,
		OSX = 4,
		iPhone = 8,
		iPad = 16,
		AndroidPhone = 32,
		AndroidTablet = 64,
		WebPlayer = 128,
		Flash = 256
	}

	/// <summary>
	/// These values match Android's Configuration orientation constants and Surface rotation
	/// constants, which GetDeviceDefaultOrientation compares against.
	/// </summary>
	public static int ORIENTATION_UNDEFINED = 0;
	public static int ORIENTATION_PORTRAIT = 1;
	public static int ORIENTATION_LANDSCAPE = 2;
	public static int ROTATION_0 = 0;
	public static int ROTATION_90 = 1;
	public static int ROTATION_180 = 2;
	public static int ROTATION_270 = 3;

	/// <summary>
	/// Only PORTRAIT and LANDSCAPE are ever returned by GetDeviceDefaultOrientation.
	/// </summary>
	public static int PORTRAIT = 0;
	public static int PORTRAIT_UPSIDEDOWN = 1;
	public static int LANDSCAPE = 2;
	public static int LANDSCAPE_LEFT = 3;
	
	private static AndroidJavaObject mConfig = null;
	private static AndroidJavaObject mWindowManager = null;
	#endregion

	#region Member Variables
	private static Devices device = Devices.Editor;
	#endregion

	#region Member Properties
	/// <summary>
	/// Editor belongs to none of these groups, so each of them is false in the editor.
	/// </summary>
	public static bool Desktop { 
		get { return device.HasFlag(Devices.Windows) || device.HasFlag(Devices.OSX); } 
	}

	public static bool Mobile { 
		get { return device.HasFlag(Devices.AndroidPhone) || device.HasFlag(Devices.iPhone); } 
	}

	public static bool Tablet { 
		get { return device.HasFlag(Devices.AndroidTablet) || device.HasFlag(Devices.iPad); } 
	}

	public static bool Web { 
		get { return device.HasFlag(Devices.WebPlayer) || device.HasFlag(Devices.Flash); } 
	}

	public static bool iOS { 
		get { return device.HasFlag(Devices.iPhone) || device.HasFlag(Devices.iPad); } 
	}

	public static bool Android { 
		get { return device.HasFlag(Devices.AndroidTablet) || device.HasFlag(Devices.AndroidPhone); } 
	}
	#endregion

	#region Methods
	public static void Initialize () {
		switch(Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				device = Devices.Editor;
				break;
			case RuntimePlatform.WindowsPlayer:
				device = Devices.Windows;
				break;
			case RuntimePlatform.OSXPlayer:
				device = Devices.OSX;
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			case RuntimePlatform.Android:
				int orientation = DeviceData.GetDeviceDefaultOrientation();
				if (orientation == LANDSCAPE) {
					device = Devices.AndroidTablet;
				}
				else if (orientation == PORTRAIT) {
					device = Devices.AndroidPhone;
				}
				break;
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				device = Devices.WebPlayer;
				break;
			case RuntimePlatform.FlashPlayer:
				device = Devices.Flash;
				break;
		}
	}

	/**
	 * Get the default orientation of the android device. This method detects the natural (physical) 
	 * orientation of the android device, regardless of the current screen mode.
	 *
	 *	@returns PORTRAIT if the android device's physical display is taller than wider,
	 *	or LANDSCAPE if the android device's physical display is wider than taller
	 */ 
	public static int GetDeviceDefaultOrientation() {
		if (mWindowManager == null || mConfig == null) {
			using (AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity")) {
				mWindowManager = activity.Call<AndroidJavaObject> ("getSystemService", "window");
				mConfig = activity.Call<AndroidJavaObject> ("getResources").Call<AndroidJavaObject> ("getConfiguration");
			}
		}
		
		int rotation = mWindowManager.Call<AndroidJavaObject> ("getDefaultDisplay").Call<int> ("getRotation");
		int currentOrientation = mConfig.Get<int> ("orientation");
		
		// The current orientation is checked against the rotation. A device at rotation 0
		// reporting landscape is naturally landscape, as tablets are. A device at rotation 90
		// reporting landscape is naturally portrait, as phones are.
		if (((rotation == ROTATION_0 || rotation == ROTATION_180) && currentOrientation == ORIENTATION_LANDSCAPE) || ((rotation == ROTATION_90 || rotation == ROTATION_270) && currentOrientation == ORIENTATION_PORTRAIT)) {
			return LANDSCAPE;
		} 
		else {
			return PORTRAIT;
		}
	}
	
	/// <summary>
	/// Tests whether the current device's single flag is inside the given mask, so
	/// HasFlag(Devices.Windows | Devices.OSX) is true on a Windows player.
	/// </summary>
	public static bool HasFlag (Devices targetDevices) {
		return targetDevices.HasFlag(device);
	}
	#endregion
}
