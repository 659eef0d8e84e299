/*
 * Shows the player's gem and pearl counts and opens the currency view on press. When the build
 * profile turns pearls off, the pearl parts are hidden and a press does nothing.
 */
using UnityEngine;

public class CreditsButton : UIObject {
	private UILabel gems;
	private UILabel pearls;

	public override void InitializeBase() {
		base.InitializeBase();

		gems = CachedTransform.FindChild("Content/Gems/Count").GetComponent<UILabel>();
		pearls = CachedTransform.FindChild("Content/Pearls/Count").GetComponent<UILabel>();

		if (!BuildProfile.Instance.PearlsActive) {
			// Moves the background to y 50 to fit the shorter content that remains once the pearl
			// count and plus sign are hidden.
			CachedTransform.FindChild("Background").localPosition = new Vector3(0, 50, 0);
			CachedTransform.FindChild("Content/Pearls").gameObject.SetActive(false);
			CachedTransform.FindChild("Content/Plus").gameObject.SetActive(false);
		}
	}

	public void UpdateCredits() {
		gems.text = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount.ToString();
		pearls.text = Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Amount.ToString();
	}

	public void BuyCredits() {
		if (!BuildProfile.Instance.PearlsActive) { return; }

		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenCredits);
		Manager<MenuManager>.Instance.InventoryPopup.FocusCurrency();
	}
}
