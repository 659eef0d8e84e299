// Stand-in for SteamManager (the Steamworks.NET sample script): no Steam client runs here, so Steam never initializes.
using UnityEngine;

public class SteamManager : MonoBehaviour {
	/// <summary>
	/// False: without a running Steam client no licence or DLC can be checked, so nothing Steam-gated unlocks.
	/// </summary>
	public static bool Initialized {
		get { return false; }
	}
}
