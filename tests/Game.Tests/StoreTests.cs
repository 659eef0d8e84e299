/*
 * Drives the catalogue, outfits, currency converters, bank and stock market through their UI after
 * NewGameAfterIntro with a fresh prefs file. The static import brings StartGameTests' Find, Click,
 * Label and Restart. Helpers find badges and buttons by their shown labels under the inventory
 * popup's tabs, and Gems reads the player's gem balance anew at each use, so asserts see reloaded
 * data after a restart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>
/// The catalogue, outfits and currency offers, reached as a player does: a new game, the intro,
/// the inventory button and the popup's tabs.
/// </summary>
[Collection("Engine")]
public class StoreTests {
	/// <summary>
	/// Relative to UI Root; StartGameTests.Find searches there, active or not.
	/// </summary>
	private const string Tabs = "InventoryPopup/PopupPanel/Content/Tabs/";

	[Fact]
	public void ItemsBoughtWithGemsAreInTheInventoryAfterARestartAndOneTooDearIsRefused() {
		NewGameAfterIntro(TempPrefs());
		OpenTab("CatalogueTabButton");

		// With no gems the purchase is refused; the feedback message must be closed by its
		// continue button before the next clicks.
		Click(BuyButton("CatalogueTab", "Fish Food"));
		Assert.Contains("enough gems", Label("FeedbackMessage/PopupPanel/Content/Message"));
		Assert.Empty(Manager<GameManager>.Instance.ItemSystem.Inventory.Objects);
		Click(GameObject.Find("UI Root").transform.Find("FeedbackMessage/PopupPanel/Content/ContinueButton").gameObject);

		// 12 gems buy the fish food and the fence, leaving 2: together they cost 10. The pillow is
		// then refused, as the balance stays 2.
		Gems.Add(12);
		Click(BuyButton("CatalogueTab", "Fish Food"));
		Category("CatalogueTab", "Decoration");
		StoreFrontSet("Fences");
		Click(BuyButton("CatalogueTab", "Wooden Fence"));
		Assert.Equal(2, Gems.Amount);
		// Back from the Fences set to the store front page, where another set can be tapped.
		Click(Find(Tabs + "CatalogueTab/Content/PreviousButton"));
		StoreFrontSet("Miscellaneous");
		Click(BuyButton("CatalogueTab", "Red Pillow"));
		Assert.Equal(2, Gems.Amount);

		// Restart reloads slot 1 in this process; the sorted IDs show just the two paid items were
		// kept.
		StartGameTests.Restart();
		Assert.Equal(new[] { "FENCE_WOOD_MIDDLE", "FISH_FOOD_BASIC" }, Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.Select(i => i.ID).OrderBy(i => i).ToArray());
		Assert.Equal(2, Gems.Amount);
	}

	[Fact]
	public void AnOutfitBoughtIsWornAndALockedOneHasNoBuyButton() {
		NewGameAfterIntro(TempPrefs());
		OpenTab("OutfitTabButton");
		// The shoes use all 10 gems, as the balance ends at 0.
		Gems.Add(10);

		Category("OutfitTab", "Clothing");
		Transform shirt = Badge("OutfitTab", "Flower Shirt");
		// The locked shirt shows its Inactive face with the level it needs instead of the Active
		// face that holds the buy button.
		Assert.False(shirt.Find("Front/Active").gameObject.activeSelf);
		Assert.Equal("Level 2", Label(shirt.Find("Front/Inactive/RequiredLevel")));

		Category("OutfitTab", "Shoes");
		Click(BuyButton("OutfitTab", "Blue Boat Shoes"));
		// Single: the bought shoes are the only outfit item.
		Item shoes = Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Single();
		Assert.Equal("SHOES_BOAT_BLUE", shoes.ID);
		Assert.True(shoes.CurrentStage.OutfitData.Equiped);
		// Worn outfits sit in the player's outfit array at the index of their OutfitTypes value.
		Assert.Same(shoes, Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[(int)ItemOutfitData.OutfitTypes.Shoes]);
		Assert.Equal("Unequip", Label(Badge("OutfitTab", "Blue Boat Shoes").Find("Front/Active/UseButton/Title")));
		Assert.Equal(0, Gems.Amount);
	}

	[Fact]
	public void GemsConvertToPearlsAndBackAndAConversionWithoutEnoughIsRefused() {
		NewGameAfterIntro(TempPrefs());
		InAppPurchaseManager purchases = Manager<InAppPurchaseManager>.Instance;
		Currency pearls = Manager<DataManager>.Instance.PlayerData.Currency.Pearls;

		// At zero gems the pearl converter refuses and shows the feedback message.
		purchases.PearlConverters.Converters.Single().Convert();
		Assert.Equal(0, pearls.Amount);
		Assert.Contains("enough gems", Label("FeedbackMessage/PopupPanel/Content/Message"));

		// 300 gems give 50 gems and 1 pearl, so one pearl costs 250 gems, and the gem converter
		// turns that pearl back into 250, restoring 300.
		Gems.Add(300);
		purchases.PearlConverters.Converters.Single().Convert();
		Assert.Equal((50, 1), (Gems.Amount, pearls.Amount));
		purchases.GemConverters.Converters.Single().Convert();
		Assert.Equal((300, 0), (Gems.Amount, pearls.Amount));
	}

	[Fact]
	public void ADepositAtTheBankGeckoComesBackWithInterestAfterItsTimeAndOneOverTheBalanceIsRefused() {
		NewGameAfterIntro(TempPrefs());
		TalkTo(NPC.NPCType.GeckoFemale, "Bank my gems");
		BankSystem bank = Manager<GameManager>.Instance.BankSystem;
		string content = "BankPopup/PopupPanel/Content/";
		Gems.Add(30);

		// Option 2 is refused with 30 gems: the balance is unchanged and the bank can still take a
		// deposit.
		Click(Find(content + "DepositContent/BankOption2/DealInfo/DepositButton"));
		Assert.Equal(30, Gems.Amount);
		Assert.True(bank.CanStore);
		// Option 1 takes 10 gems (30 to 20) and shows 11 to come back.
		Click(Find(content + "DepositContent/BankOption1/DealInfo/DepositButton"));
		Assert.Equal(20, Gems.Amount);
		Assert.Equal("11", Label(content + "WithdrawalContent/ProfitInfo/ProfitContent/Price"));

		// A withdrawal before its time gives nothing: the balance stays 20.
		Click(Find(content + "WithdrawalContent/WithdrawButton"));
		Engine.RunFrames(60);
		Assert.Equal(20, Gems.Amount);
		// Enhance moves the deposit's timer on by the option's whole duration, so the next
		// withdrawal is due: 20 + 11 = 31.
		bank.TimeEvent.Enhance(bank.SelectedOption.Duration);
		Engine.RunFrames(60);
		Click(Find(content + "WithdrawalContent/WithdrawButton"));
		Engine.RunFrames(300);
		Assert.Equal(31, Gems.Amount);
		Assert.True(bank.CanStore);
	}

	[Fact]
	public void SharesBoughtAndSoldAtTheStockMarketChangeTheBalance() {
		NewGameAfterIntro(TempPrefs());
		TalkTo(NPC.NPCType.GeckoMale, "Trade shares");
		Gems.Add(500);
		StockMarket market = Manager<StockManager>.Instance.GetStockMarketByID(Manager<StockManager>.Instance.SelectedMarket);
		string content = "StockMarketPopup/PopupPanel/Content/";

		// Two taps make the buy amount 2, as the held stock's amount shows.
		Click(Find(content + "BuyStockContent/BuyInfo/BuyAmount/IncreaseButton"));
		Click(Find(content + "BuyStockContent/BuyInfo/BuyAmount/IncreaseButton"));
		// The market value is read just before each trade, so the sums use what that trade used:
		// 500 - 2 × price + 2 × value.
		int price = market.CurrentValue;
		Click(Find(content + "BuyStockContent/BuyInfo/BuyButton"));
		Assert.Equal(500 - 2 * price, Gems.Amount);
		Assert.Equal(2, Manager<StockManager>.Instance.GetStockByID(market.ID).Amount);
		// The sell panel shows the holding's value, 2 × price.
		Assert.Equal((2 * price).ToString(), Label(content + "SellStockContent/SellInfo/SellStats/Prices/Title1"));

		int value = market.CurrentValue;
		Click(Find(content + "SellStockContent/SellInfo/SellButton"));
		Assert.Equal(500 - 2 * price + 2 * value, Gems.Amount);
		Assert.Equal(0, Manager<StockManager>.Instance.GetStockByID(market.ID).Amount);
	}

	[Fact]
	public void AGemOfferForAnAdFindsNoAdAndGivesNothing() {
		NewGameAfterIntro(TempPrefs());
		OpenTab("CatalogueTabButton");
		Category("CatalogueTab", "Currency");
		Transform badges = Find(Tabs + "CatalogueTab/Content/ScrollView/Badges").transform;
		// The currency offer paid by an ad is the one badge whose Ad child is active.
		CatalogueCurrencyBadge offer = badges.GetComponentsInChildren<CatalogueCurrencyBadge>().Single(b => b.transform.Find("Ad").gameObject.activeSelf);

		// No ad is found: the gems stay 0 and the ad offer can still be bought.
		Click(offer.transform.Find("BuyButton").gameObject);
		Engine.RunFrames(60);
		Assert.Equal(0, Gems.Amount);
		Assert.True(Manager<InAppPurchaseManager>.Instance.InAppPurchases.Values.Single(p => p.PurchaseType == InAppPurchase.PurchaseTypes.Ad).IsPurchasable);
	}

	/// <summary>
	/// Out of the house by its door to the gecko: the player meets it, then talks again and picks
	/// the option.
	/// </summary>
	private static void TalkTo(NPC.NPCType type, string option) {
		// The gecko is outside, so the player leaves the house by its door first.
		TapInsideDoor();
		Assert.Equal(World3D.Worlds.World, Manager<GameManager>.Instance.Player.World3D.World);
		NPC npc = Manager<GameManager>.Instance.NPCs[type];
		// The first talk is the meeting: continue is clicked until the dialog menu closes.
		npc.Interact(Manager<GameManager>.Instance.Player.gameObject);
		Engine.RunFrames(400);
		string panel = "DialogMenu/Anchor_Bottom/DialogPanel/";
		while(Find("DialogMenu").activeSelf) {
			Click(Find(panel + "ContinueButton"));
		}
		// The second talk offers options; the answer is chosen by its AnswerText label, and Single
		// throws unless exactly one matches.
		npc.Interact(Manager<GameManager>.Instance.Player.gameObject);
		Engine.RunFrames(100);
		Click(Find(panel + "Answers").GetComponentsInChildren<AnswerButton>().Single(b => Label(b.transform.Find("AnswerText")) == option).gameObject);
	}

	private static Currency Gems {
		get { return Manager<DataManager>.Instance.PlayerData.Currency.Gems; }
	}

	/// <summary>
	/// Five frames after each click let the popup and then the tab open.
	/// </summary>
	private static void OpenTab(string tabButton) {
		Program.Click("InventoryButton");
		Engine.RunFrames(5);
		Program.Click(tabButton);
		Engine.RunFrames(5);
	}

	/// <summary>Taps the tab's category button of the category.</summary>
	private static void Category(string tab, string id) {
		// Buttons without a category are skipped before matching the category ID.
		Click(GameObject.Find("UI Root").transform.Find(Tabs + tab).GetComponentsInChildren<CatalogueTabButton>().Single(b => b.Category != null && b.Category.ID == id).gameObject);
		Engine.RunFrames(5);
	}

	/// <summary>Taps the set of the catalogue's store front page with the title.</summary>
	private static void StoreFrontSet(string title) {
		Transform badges = Find(Tabs + "CatalogueTab/Content/ScrollView/Badges").transform;
		Click(badges.GetComponentsInChildren<CatalogueStoreFrontBadge>().Single(b => Label(b.transform.Find("CategoryTitleBanner/Title")) == title).gameObject);
	}

	/// <summary>
	/// Titles are matched exactly; GetComponentsInChildren skips inactive badges by default.
	/// </summary>
	private static Transform Badge(string tab, string title) {
		Transform badges = GameObject.Find("UI Root").transform.Find(Tabs + tab + "/Content/ScrollView/Badges");
		return badges.GetComponentsInChildren<CatalogueItemBadge>().Single(b => Label(b.transform.Find("Title")) == title).transform;
	}

	/// <summary>
	/// The buy button lives on the Active face, which a locked badge hides.
	/// </summary>
	private static GameObject BuyButton(string tab, string title) {
		return Badge(tab, title).Find("Front/Active/BuyButton").gameObject;
	}
}
