/*
 * Shows a received starter pack's title and rewards. Share either closes the popup, when share
 * messages are turned off in the options, or runs the Facebook share popup with a screenshot for
 * the pack's ID.
 */
using static OpenGraph;
using UnityEngine;

public class StarterPackReceivedPopup:RewardPopup
{
	private StarterPack starterPack;

	public StarterPack StarterPack
	{
		set
		{
			starterPack = value;
		}
	}

	public override void Enable()
	{
		base.Enable();
		UpdateInformation();
		UpdateRewards(starterPack.Reward, true, false);
	}

	public void UpdateInformation()
	{
		cachedTransforms["TitleBar"].GetComponent<UILabel>().text=starterPack.LocalizedTitle;
	}

	public void Share()
	{
		if (!Manager<DataManager>.Instance.Options.ShareMessages)
		{
			Close();
		}
		else
		{
			// The share coroutine runs on the FacebookManager rather than on this popup, and this
			// popup is passed in to it.
			Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(GraphAction.Unlock, starterPack.ID, FacebookManager.ScreenshotType.TakeScreenshot, this));
		}
	}
}
