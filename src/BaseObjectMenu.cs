using UnityEngine;

/// <summary>
/// The part of the HUD shown over every menu: the gem and pearl counters, the screenshot button
/// and the record button; it also keeps the in-game menu's speed-up counter up to date.
/// </summary>
public class BaseObjectMenu : UIObject
{
	#region Variables

	private CreditsButton creditsButton;
	private ScreenshotButton screenshotButton;
	private RecordButton recordButton;
	private SpeedUpsButton speedUpsButton;

	#endregion

	#region Properties

	public CreditsButton CreditsButton
	{
		get
		{
			return creditsButton;
		}
	}

	public ScreenshotButton ScreenshotButton
	{
		get
		{
			return screenshotButton;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		creditsButton = CachedTransform.FindChild("Anchor_TopRight/CreditsButton").GetComponent<CreditsButton>();
		screenshotButton = CachedTransform.FindChild("Anchor_TopRight/ScreenshotButton").GetComponent<ScreenshotButton>();
		recordButton = CachedTransform.FindChild("Anchor_TopRight/RecordButton").GetComponent<RecordButton>();

		creditsButton.InitializeBase();
		screenshotButton.InitializeBase();
		recordButton.InitializeBase();

		speedUpsButton = Manager<MenuManager>.Instance.InGameMenu.CachedTransform.FindChild("Anchor_TopRight/SpeedUpsButton").GetComponent<SpeedUpsButton>();
		speedUpsButton.InitializeBase();
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		UpdateCredits();
		UpdateRecording();
		screenshotButton.UpdateVisibility();
	}

	#endregion

	#region Updating

	/// <summary>
	/// The counters show the player's gems, pearls and speed-ups.
	/// </summary>
	public void UpdateCredits()
	{
		creditsButton.UpdateCredits();
		speedUpsButton.UpdateCredits();
	}

	/// <summary>
	/// The record button shows whether a recording runs, and hides during a tutorial.
	/// </summary>
	public void UpdateRecording()
	{
		recordButton.UpdateRecordingVisibility();
	}

	#endregion
}
