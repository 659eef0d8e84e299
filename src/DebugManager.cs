using UnityEngine;

/// <summary>
/// Debug builds only: started once the game is loaded when the build profile handles debugging.
/// </summary>
public class DebugManager : Manager<DebugManager>
{
	#region Methods
	/// <summary>
	/// Turns on the audio log and writes the loaded game's state to the log.
	/// </summary>
	public void StartDebugging()
	{
		Manager<AudioManager>.Instance.DebugMode = true;

		Debug.Log(string.Format("[DebugManager] Save: {0}, sessions: {1}, first session: {2}, level: {3}, XP: {4}, intro tutorial: {5}",
			HandleData.ActiveSaveId, HandleData.NumberOfSessions, HandleData.FirstSession,
			Manager<LevelManager>.Instance.Level, Manager<LevelManager>.Instance.XP, Manager<TutorialManager>.Instance.IntroTutorial));
	}
	#endregion
}
