using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug builds only: started once the game is loaded when the build profile handles debugging.
/// Then the 9 key opens the debug menu (DebugPopup) with its options.
/// </summary>
public class DebugManager : Manager<DebugManager>
{
	#region Variables
	private List<DebugOption> options;
	#endregion

	#region Methods
	/// <summary>
	/// Turns on the audio log, writes the loaded game's state to the log and makes the debug
	/// menu's options.
	/// </summary>
	public void StartDebugging()
	{
		Manager<AudioManager>.Instance.DebugMode = true;

		LogGame();

		options = new List<DebugOption>
		{
			new DebugOption("Game", new List<DebugOption>
			{
				new DebugOption("Save the game"),
				new DebugOption("Log the game")
			}),
			new DebugOption("Audio", new List<DebugOption>
			{
				new DebugOption("Audio log on"),
				new DebugOption("Audio log off")
			})
		};
	}

	private void LogGame()
	{
		Debug.Log(string.Format("[DebugManager] Save: {0}, sessions: {1}, first session: {2}, level: {3}, XP: {4}, intro tutorial: {5}",
			HandleData.ActiveSaveId, HandleData.NumberOfSessions, HandleData.FirstSession,
			Manager<LevelManager>.Instance.Level, Manager<LevelManager>.Instance.XP, Manager<TutorialManager>.Instance.IntroTutorial));
	}

	/// <summary>
	/// Opens the debug menu on its first options.
	/// </summary>
	public void OpenDebugPopup()
	{
		Manager<MenuManager>.Instance.Set<DebugPopup>("DebugPopup");
		Manager<MenuManager>.Instance.Get<DebugPopup>("DebugPopup").UpdateOptions(options);
	}

	private void Update()
	{
		if (options != null && Input.GetKeyUp(KeyCode.Alpha9) && !Manager<MenuManager>.Instance.DebugPopups.Assigned)
		{
			OpenDebugPopup();
		}
	}
	#endregion
}
