using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>
/// Purchases with real money: a gem pack, a starter pack and a subscription reach Google Play
/// billing, whose stand-in answers unpaid. The game server's yes to can_make_purchase is given
/// by calling what ConnectionManager calls on it.
/// </summary>
[Collection("Engine")]
public class PurchaseTests {
	private const string Tabs = "InventoryPopup/PopupPanel/Content/Tabs/";

	[Fact]
	public void AGemPackReachesBillingAndEndsRefusedWithNoReward() {
		NewGame(true);
		Program.Click("InventoryButton");
		Program.Click("CatalogueTabButton");
		Click(Find(Tabs + "CatalogueTab").GetComponentsInChildren<CatalogueTabButton>().Single(b => b.Category != null && b.Category.ID == "Currency").gameObject);
		CatalogueCurrencyBadge pack = Find(Tabs + "CatalogueTab/Content/ScrollView/Badges").GetComponentsInChildren<CatalogueCurrencyBadge>().First(b => b.transform.Find("Gems").gameObject.activeSelf && Label(b.transform.Find("Price")) == "$0.99");

		Click(pack.transform.Find("BuyButton").gameObject);
		Assert.Equal("Handling your purchase...", Label(Find("ProgressMessage/PopupPanel/Content/Message").transform));
		AnswerServerAndBilling();
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Assert.Equal(0, Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount);
	}

	[Fact]
	public void AStarterPackShowsOnTheNextStartAndIsRefusedByBilling() {
		StarterPack pack = NewStartWithStarterPack();
		Click(Find("StarterPackPopup/PopupPanel/Content/PurchaseButton"));
		AnswerServerAndBilling();
		Assert.True(pack.IsActive);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Assert.Empty(Manager<GameManager>.Instance.ItemSystem.Inventory.Objects);
	}

	[Fact]
	public void ASubscriptionIsRefusedByBillingAndStartsOnlyWhenBillingReportsItPaid() {
		NewGame(true);
		Program.Click("InventoryButton");
		Program.Click("SubscriptionTabButton");
		Click(Find(Tabs + "SubscriptionTab/Content/SubscribeButton"));
		AnswerServerAndBilling();
		Assert.False(Manager<SubscriptionManager>.Instance.IsSubscribed);

		string sku = Manager<InAppPurchaseManager>.Instance.InAppPurchases.Values.Single(p => p.ProductType == InAppPurchase.ProductTypes.Subscription && p.RewardId == "SUBSCRIPTION_01").ProductId;
		AndroidInAppPurchaseManager.ActionProductConsumed(new BillingResult(0, "Paid by the test.", new GooglePurchaseTemplate(sku + Constants.IAP_Google_Suffix, string.Empty, GooglePurchaseState.PURCHASED)));
		Engine.RunFrames(5);
		Assert.True(Manager<SubscriptionManager>.Instance.IsSubscribed);
	}

	[Fact]
	public void AStarterPackThatBillingReportsPaidGivesItsRewardOnce() {
		StarterPack pack = NewStartWithStarterPack();
		Click(Find("StarterPackPopup/PopupPanel/Content/PurchaseButton"));
		AnswerServerAndBilling();

		GooglePurchaseTemplate paid = new GooglePurchaseTemplate(pack.CurrentPurchase.ProductId + Constants.IAP_Google_Suffix, string.Empty, GooglePurchaseState.PURCHASED);
		AndroidInAppPurchaseManager.ActionProductConsumed(new BillingResult(0, "Paid by the test.", paid));
		Engine.RunFrames(5);
		Assert.Equal(1, Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount);
		// Billing may report the same purchase again (a restore): it pays once.
		AndroidInAppPurchaseManager.ActionProductConsumed(new BillingResult(0, "Paid by the test.", paid));
		Engine.RunFrames(5);
		Assert.False(pack.IsActive);
		Assert.Equal((500, 5), (Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount, Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount));
		Assert.Equal("LAMP_FRENCH", Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.Single().ID);
	}

	[Fact]
	public void AStarterPacksOfferRunsOnFromItsStartAfterARestartAndIsNotOfferedAgainOnceItsTimeIsUp() {
		TimeEvent offer = NewStartWithStarterPack().TimeEvent;
		Click(Find("StarterPackPopup/PopupPanel/CloseButton"));
		Engine.Quit();
		NewGame(false);
		Engine.RunFrames(120);
		Click(Find("FacebookSendGiftsPopup/PopupPanel/CloseButton"));
		Engine.RunFrames(120);
		Assert.False(Find("StarterPackPopup").activeSelf);
		StarterPack pack = Manager<StarterPackManager>.Instance.ActiveStarterPacks.Single();
		Assert.True(pack.TimeEvent.IsActive);
		Assert.Equal(offer.Date, pack.TimeEvent.Date);

		pack.TimeEvent.Enhance(pack.TimeEvent.TimeLeft);
		Assert.Empty(Manager<StarterPackManager>.Instance.ActiveStarterPacks);
		Engine.Quit();
		NewGame(false);
		Engine.RunFrames(120);
		Assert.Empty(Manager<StarterPackManager>.Instance.ActiveStarterPacks);
	}

	/// <summary>
	/// The server says yes; the billing stand-in then closes the store unpaid, and the player is
	/// told.
	/// </summary>
	private static void AnswerServerAndBilling() {
		Manager<InAppPurchaseManager>.Instance.InitializePurchase();
		Engine.RunFrames(5);
		Assert.Equal("The purchase failed. Nothing was charged.", Label(Find("FeedbackMessage/PopupPanel/Content/Message").transform));
	}

	/// <summary>
	/// The second start of a new game: the pack is offered once the intro is over, after the
	/// Facebook send-gifts popup that every later start opens first.
	/// </summary>
	private static StarterPack NewStartWithStarterPack() {
		NewGame(true);
		Engine.Quit();
		NewGame(false);
		Engine.RunFrames(120);
		Click(Find("FacebookSendGiftsPopup/PopupPanel/CloseButton"));
		Engine.RunFrames(120);
		StarterPack pack = Manager<StarterPackManager>.Instance.ActiveStarterPacks.Single();
		Assert.Equal(pack.LocalizedTitle, Label(Find("StarterPackPopup/PopupPanel/TitleBar").transform));
		return pack;
	}

	/// <summary>
	/// A new game to the end of its intro; not fresh, the next start of the same save.
	/// </summary>
	private static void NewGame(bool fresh) {
		// The billing plug-in's events are static, as in a player that starts once: the managers of
		// an earlier start in this process must not hear them.
		AndroidInAppPurchaseManager.ActionProductPurchased = delegate { };
		AndroidInAppPurchaseManager.ActionProductConsumed = delegate { };
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = delegate { };
		if(fresh) {
			NewGameAfterIntro(TempPrefs());
			return;
		}
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton");
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
	}
}
