using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Times the named loading steps; with debugging on in the build profile each stopped timer logs
/// how long its step took.
/// </summary>
public static class DebugUtility
{
	#region Fields
	/// <summary>
	/// Timers nest: StopTimer always stops the one started last.
	/// </summary>
	private static Stack<KeyValuePair<string, Stopwatch>> timers = new Stack<KeyValuePair<string, Stopwatch>>();
	#endregion

	#region Methods
	public static void StartTimer(string id)
	{
		timers.Push(new KeyValuePair<string, Stopwatch>(id, Stopwatch.StartNew()));
	}

	/// <summary>
	/// Stops the last started timer; does nothing when none runs.
	/// </summary>
	public static void StopTimer()
	{
		if (timers.Count == 0)
			return;

		KeyValuePair<string, Stopwatch> timer = timers.Pop();
		timer.Value.Stop();

		if (BuildProfile.Instance.HandleDebugging)
			UnityEngine.Debug.Log(string.Format("[{0}] {1} ms", timer.Key, timer.Value.ElapsedMilliseconds));
	}
	#endregion
}
