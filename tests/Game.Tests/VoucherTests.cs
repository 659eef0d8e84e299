/*
 * Drives the game from a fresh load to the voucher tab in the settings menu, then checks
 * redemption through the feedback message the game shows. An unknown or expired code leaves the
 * gem count unchanged. A valid code adds 5 gems and opens the redeemed popup. The same code in
 * capitals is then refused as already redeemed.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class VoucherTests {
	private const string Settings = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/SettingsTab/Content/";

	[Fact]
	public void AVoucherIsRedeemedOnceAndAWrongOrExpiredCodeIsRefused() {
		PlayerPrefs.FilePath = null;
		Scene.Load();
		// The frame counts give loading time to reach its button, and the game time to start,
		// before any menu is clicked.
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		OpenVouchers();
		// The currency object is kept and read again after each attempt, so the asserts compare
		// against the gem count taken before any redemption.
		Currency currency = Manager<DataManager>.Instance.PlayerData.Currency.Gems;
		int gems = currency.Amount;

		Assert.Equal(FeedbackMessage.MessageTypes.VoucherNotFound, Redeem("nosuchcode"));
		Assert.Equal(FeedbackMessage.MessageTypes.VoucherExpired, Redeem("launch2014"));
		Assert.Equal(gems, currency.Amount);

		Assert.Null(Redeem("welcome"));
		Assert.Equal(gems + 5, currency.Amount);
		Assert.Same(Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup"), Manager<MenuManager>.Instance.Popups.Current);
		Manager<MenuManager>.Instance.Popups.Current.Close();
		// The popup is closed first and the tab reopened, so the second attempt starts from the
		// same menu state as the first.
		OpenVouchers();

		Assert.Equal(FeedbackMessage.MessageTypes.VoucherRedeemed, Redeem("WELCOME"));
		Assert.Equal(gems + 5, currency.Amount);
	}

	/// <summary>Inventory, Settings, Vouchers.</summary>
	private static void OpenVouchers() {
		Program.Click("UI Root/InGameMenu/Anchor_TopLeft/InventoryButton");
		Program.Click("UI Root/InventoryPopup/PopupPanel/TabButtons/SettingsTabButton");
		Program.Click(Settings + "Settings/SettingsPanel/Table/16_VouchersTab/VouchersButton");
	}

	/// <summary>Types the code and taps Redeem; the refusal the player is shown, or null.</summary>
	private static FeedbackMessage.MessageTypes? Redeem(string code) {
		GameObject.Find(Settings + "VouchersTab/Content/Input").GetComponent<UIInput>().value = code;
		Program.Click(Settings + "VouchersTab/Content/RedeemButton");
		FeedbackMessage message = (FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage");
		// The feedback message is fetched whether or not it is showing, so a refusal is only
		// counted when it is the current message.
		if(Manager<MenuManager>.Instance.Messages.Current != message) {
			return null;
		}
		// Closed so it is no longer current when the next call compares against it.
		message.Close();
		return message.MessageType;
	}
}
