using UnityEngine;
using System.Collections;

/// <summary>
/// The loading screen. It is set while the managers start; StartTransition then checks the
/// version, offers the save slots when one holds a game, builds the game (GameManager.InitializeGame
/// reports its progress through UpdatePercentage) and waits on the loading bar until the player
/// starts. Starting hides the screen for good: it leaves MenuManager and the startup popups begin.
/// </summary>
public class StartGameTransition : Transition
{
	#region Variables

	private LoadingBarButton loadingBar = null;
	private UISlider loadingSlider = null;
	private LocalizedObject loadingLocalizedObject = null;

	private bool startAllowed = false;
	private bool facebookLoginHandled = false;

	#endregion

	#region Transition Overrides

	/// <summary>
	/// Expects the bar at "LoadingBar" (LoadingBarButton and UISlider) with its text at
	/// "LoadingBar/Label".
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("LoadingBar", CachedTransform.FindChild("LoadingBar"));

		loadingBar = cachedTransforms["LoadingBar"].GetComponent<LoadingBarButton>();
		loadingBar.InitializeBase();
		loadingSlider = cachedTransforms["LoadingBar"].GetComponent<UISlider>();
		loadingLocalizedObject = cachedTransforms["LoadingBar"].FindChild("Label").GetComponent<LocalizedObject>();
	}

	public override void Enable()
	{
		base.Enable();

		startAllowed = false;
		loadingBar.CachedTransform.localPosition = loadingBar.Position;
		UpdateColor(loadingBar.LoadingColor);
		UpdatePercentage(0.0f);
	}

	public override IEnumerator HandleTransition()
	{
		yield return StartCoroutine(Manager<ConnectionManager>.Instance.GetVersion());

		// With a game in any slot the player chooses the slot first; the chosen one is loaded below
		// (an empty one starts a new game in it).
		if(BuildProfile.Instance.HandleSaveData && HandleData.HasSaveData) {
			yield return StartCoroutine(Manager<GameManager>.Instance.HandlePopup("SaveGamePopup"));
		}

		yield return StartCoroutine(Manager<GameManager>.Instance.InitializeGame());

		// A broken save stops the loading; the bar stays in the error state and cannot start.
		if(HandleData.BrokenSaveGame) {
			UpdateColor(loadingBar.ErrorColor);
			loadingLocalizedObject.UpdateLabel("BROKEN_SAVE");
			yield break;
		}

		loadingSlider.value = 1.0f;

		if(Manager<ConnectionManager>.Instance.ConnectionType == ConnectionManager.ConnectionTypes.UpdateAvailable) {
			UpdateColor(loadingBar.UpdateColor);
			loadingLocalizedObject.UpdateLabel("UPDATE_AVAILABLE");
		} else {
			UpdateColor(loadingBar.FinishedColor);
			loadingLocalizedObject.UpdateLabel("TAP_TO_START");
		}

		startAllowed = true;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Shows the loading progress, 0 to 1, on the bar and its label.
	/// </summary>
	public void UpdatePercentage(float percentage)
	{
		loadingSlider.value = percentage;
		loadingLocalizedObject.UpdateLabel("LOADING", Mathf.RoundToInt(percentage * 100.0f));
	}

	/// <summary>
	/// The loading bar's start: ignored until the game is built. Hands over to the game and its
	/// startup popups.
	/// </summary>
	public void StartGame()
	{
		if(!startAllowed) {
			return;
		}

		startAllowed = false;

		HandleComplete();

		Manager<MenuManager>.Instance.Transitions.Remove(this);
		Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.HandlePopups());

		Destroy(gameObject);
	}

	/// <summary>
	/// Facebook reports its session check while the loading screen is up; it is only noted, the
	/// start does not wait for it.
	/// </summary>
	public void HandleFacebookLogin()
	{
		facebookLoginHandled = true;
	}

	#endregion

	#region Private Methods

	private void UpdateColor(Color color)
	{
		loadingSlider.foregroundWidget.color = color;
	}

	#endregion
}
