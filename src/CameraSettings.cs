using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The camera data asset (Resources/Data/Camera/CameraSettings): the camera options the player
/// chooses from and the camera transitions used when entering buildings and talking to NPCs.
/// </summary>
public class CameraSettings : ScriptableObject
{
	private const string PATH = "Data/Camera/CameraSettings";

	#region Serialized Variables
	[SerializeField] private List<CameraOption> cameraOptions = new List<CameraOption>();
	[SerializeField] private List<CameraSystem.CameraTransition> transitions = new List<CameraSystem.CameraTransition>();
	#endregion

	private static CameraSettings instance;
	private static CameraOption currentCameraOption;

	private static CameraSettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load<CameraSettings>(PATH);
			}
			return instance;
		}
	}

	/// <summary>
	/// The option of the camera mode set in the player's options; the first option before
	/// Initialize or when the mode has none.
	/// </summary>
	public static CameraOption CurrentCameraOption
	{
		get
		{
			if (currentCameraOption == null)
			{
				currentCameraOption = Instance.cameraOptions.First();
			}
			return currentCameraOption;
		}
	}

	public static List<CameraSystem.CameraTransition> Transitions
	{
		get { return Instance.transitions; }
	}

	/// <summary>
	/// Picks the option of the chosen camera mode and puts the game camera in place for the world
	/// the player is in.
	/// </summary>
	public static void Initialize()
	{
		CameraOption.Modes mode = Manager<DataManager>.Instance.Options.CameraMode;
		currentCameraOption = Instance.cameraOptions.Find(o => o.Mode == mode) ?? Instance.cameraOptions.First();

		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.SetInside(!Manager<GameManager>.Instance.Player.Outside);
	}
}
