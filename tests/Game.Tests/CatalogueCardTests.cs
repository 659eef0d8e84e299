/*
 * Opens a new game's inventory at the catalogue tab and reads the first badge, then turns its card
 * with the information button to the back and with a click on the back to the front again.
 */
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>A catalogue badge's information button turns it to its card: the item's theme and description.</summary>
[Collection("Engine")]
public class CatalogueCardTests {
	private const string Item = "InventoryPopup/PopupPanel/Content/Tabs/CatalogueTab/Content/ScrollView/Badges/001_CatalogueBadge/Content/Item/";

	[Fact]
	public void TheInformationButtonShowsTheItemsThemeAndDescriptionAndTheCardTurnsBack() {
		NewGameAfterIntro();
		Program.Click("InventoryButton");
		Program.Click("CatalogueTabButton");
		Assert.Equal("Apple", Label(Item + "Title"));

		Click(Find(Item + "Front/InformationButton"));
		Assert.Equal("Basic", Label(Item + "Back/Subtitle"));
		Assert.Equal("A crisp apple, fresh from the tree.", Label(Item + "Back/Description"));

		// Click and Find come in through the static import of StartGameTests; the asserts check
		// that only one side is active at a time.
		Click(Find(Item + "Back"));
		Assert.True(Find(Item + "Front").activeSelf);
		Assert.False(Find(Item + "Back").activeSelf);
	}
}
