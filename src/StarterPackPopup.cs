/*
 * Shows a starter pack offer with its title, description and rewards, set up differently for store
 * packs and ad packs. The pack must be assigned through StarterPack before Enable, which reads it
 * at once. For a store pack, Enable starts the pack's time event and a coroutine that refreshes
 * the countdown until the pack ends, then closes the popup. For an ad pack, Enable shows the
 * helper ad, and closing reports the pack as ignored.
 */
using System.Collections;
using UnityEngine;

public class StarterPackPopup:RewardPopup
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
		if (starterPack.PackType==StarterPack.PackTypes.Store)
		{
			starterPack.TimeEvent.Start();
			// The coroutine is started by name so that Disable can stop it with the same string;
			// renaming the method would break both calls.
			StartCoroutine("UpdateStarterPack");
		}
		if (starterPack.PackType==StarterPack.PackTypes.Ad)
		{
			starterPack.ShowHelperAd();
		}
	}

	public override void Disable()
	{
		base.Disable();
		StopCoroutine("UpdateStarterPack");
	}

	public void UpdateInformation()
	{
		cachedTransforms["TitleBar"].GetComponent<UILabel>().text=starterPack.LocalizedTitle;
		cachedTransforms["PopupPanel"].FindChild("Content/Description").GetComponent<UILabel>().text=starterPack.LocalizedDescription;
		cachedTransforms["PopupPanel"].FindChild("Content/TimeContent").gameObject.SetActive(starterPack.PackType==StarterPack.PackTypes.Store);
		cachedTransforms["PopupPanel"].FindChild("Content/Ad").gameObject.SetActive(starterPack.PackType==StarterPack.PackTypes.Ad);
		if (starterPack.PackType==StarterPack.PackTypes.Store)
		{
			// Store packs show the current purchase price in both the discount title and the buy
			// button.
			cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Title").GetComponent<LocalizedObject>().UpdateLabel("DISCOUNT_TITLE", starterPack.CurrentPurchase.Price);
			cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton/Title").GetComponent<LocalizedObject>().UpdateLabel("BUY_BUTTON", starterPack.CurrentPurchase.Price);
			cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton").GetComponent<Button>().UpdateType(Button.Types.OrangeButton);
		}
		else
		{
			cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Title").GetComponent<LocalizedObject>().UpdateLabel("ONE_TIME_OFFER");
			cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton/Title").GetComponent<LocalizedObject>().UpdateLabel("WATCH_BUTTON");
			cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton").GetComponent<Button>().UpdateType(Button.Types.GreenButton);
		}
	}

	private IEnumerator UpdateStarterPack()
	{
		CenterContent timeContent=cachedTransforms["PopupPanel"].FindChild("Content/TimeContent").GetComponent<CenterContent>();
		UILabel timeLabel=cachedTransforms["PopupPanel"].FindChild("Content/TimeContent/TimeLabel").GetComponent<UILabel>();
		// The countdown refreshes twice a second; the loop ends when the pack is no longer active
		// or the popup no longer reports Enabled, and then the popup closes itself.
		while (starterPack.IsActive && Enabled)
		{
			timeLabel.text=starterPack.TimeEvent.TimeFormatted;
			timeContent.Center();
			yield return new WaitForSeconds(0.5f);
		}

		Close();
		yield break;
	}

	public void Purchase()
	{
		starterPack.Purchase();
	}

	public override void Close()
	{
		// Every close of an ad pack popup reports the pack as ignored, whatever led to the close.
		if (starterPack.PackType==StarterPack.PackTypes.Ad)
		{
			starterPack.HandleAdPackIgnored();
		}
		base.Close();
	}
}
