// Stand-in for NGUI's RealTime (NGUI UI library): the time a frame takes, whatever the time scale.
using UnityEngine;

public class RealTime : MonoBehaviour {
	public static float deltaTime {
		get { return Time.Step; }
	}
}
