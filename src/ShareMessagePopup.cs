/*
 * Holds the action, data and screenshot set by UpdateInformation until the player presses share;
 * Share must come after UpdateInformation, since it posts through the Facebook manager's OpenGraph
 * with those stored values, then counts a daily challenge share and closes.
 */
using UnityEngine;

/// <summary>
/// Shows the story about to be shared (its text and, with one, the screenshot) and posts it with
/// the message the player typed.
/// </summary>
public class ShareMessagePopup : Popup
{
	#region Variables

	private OpenGraph.GraphAction graphAction;
	private OpenGraphData graphData;
	private Texture2D screenshot;
	private bool postScreenshot;

	private UILabel storyLabel;
	private UITexture screenshotTexture;
	private UIInput messageInput;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Screenshot", cachedTransforms["PopupPanel"].FindChild("Content/Screenshot"));

		storyLabel = cachedTransforms["PopupPanel"].FindChild("Content/Story").GetComponent<UILabel>();
		screenshotTexture = cachedTransforms["Screenshot"].GetComponent<UITexture>();
		messageInput = cachedTransforms["PopupPanel"].FindChild("Content/Input").GetComponent<UIInput>();
	}

	#endregion

	#region Sharing

	/// <summary>
	/// With postScreenshot the screenshot is posted with the story; otherwise it is only shown.
	/// </summary>
	public void UpdateInformation(OpenGraph.GraphAction graphAction, OpenGraphData graphData, Texture2D screenshot, bool postScreenshot)
	{
		this.graphAction = graphAction;
		this.graphData = graphData;
		this.screenshot = screenshot;
		// A missing screenshot forces the plain story post, so Share never uploads a null texture.
		this.postScreenshot = postScreenshot && screenshot != null;

		storyLabel.text = Manager<FacebookManager>.Instance.OpenGraph.GeneratePreviewStoryText(graphAction, graphData.InternalName);
		cachedTransforms["Screenshot"].gameObject.SetActive(screenshot != null);
		screenshotTexture.mainTexture = screenshot;
		// Clears the text typed for an earlier story so it is not posted again.
		messageInput.value = string.Empty;
	}

	public void Share()
	{
		string message = messageInput.value.Trim();

		if (postScreenshot)
		{
			// Run as a coroutine on the Facebook manager, so the upload is not tied to this popup,
			// which closes right after.
			Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.OpenGraph.PostStoryScreenShot(graphAction, graphData.InternalName, message, screenshot));
		}
		else
		{
			Manager<FacebookManager>.Instance.OpenGraph.PostStory(graphAction, graphData.InternalName, message);
		}

		// One share is counted per press, whichever path posted it.
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Share, DailyChallengeObjective.UpdateTypes.Add, 1);

		Close();
	}

	#endregion
}
