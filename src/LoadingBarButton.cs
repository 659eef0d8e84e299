/*
 * Holds the loading bar's screen position and its colours for the loading, finished, error and
 * update states, exposed read-only to other code. Both the click handler and StartGame start the
 * game by calling StartGame on the StartGameTransition obtained from the menu manager.
 */
using UnityEngine;

public class LoadingBarButton : UIObject
{
	#region Editor

	[SerializeField]
	private Vector3 position = new Vector3(0, -640, -100);
	/// <summary>
	/// Channels are given as 0–255 values divided by 255, since Unity colours use 0–1. For example,
	/// 254/255 is about 0.996.
	/// </summary>
	[SerializeField]
	private Color loadingColor = new Color(21f / 255f, 241f / 255f, 254f / 255f), finishedColor = new Color(252f / 255f, 167f / 255f, 1f / 255f), errorColor = new Color(128f / 255f, 0f / 255f, 0f / 255f), updateColor = new Color(128f / 255f, 0f / 255f, 0f / 255f);

	#endregion

	#region Properties

	public Vector3 Position { get { return position; } }
	public Color LoadingColor { get { return loadingColor; } }
	public Color FinishedColor { get { return finishedColor; } }
	public Color ErrorColor { get { return errorColor; } }
	public Color UpdateColor { get { return updateColor; } }
	
	#endregion

	#region Event Handling

	void OnInteractClicked()
	{
		OnStartGameAllowed();
	}

	/// <summary>
	/// The transition is fetched by name and cast. It must be a StartGameTransition.
	/// </summary>
	void OnStartGameAllowed()
	{
		((StartGameTransition)Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition")).StartGame();
	}

	#endregion

	#region Methods

	public void StartGame()
	{
		// Input Support
		if((BuildProfile.Instance.SupportedInput & InputProcessor.Supports.Controller | InputProcessor.Supports.Touch) != 0)
		{
			OnStartGameAllowed();
		}
	}

	#endregion
}
