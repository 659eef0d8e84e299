using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>
/// The cabinet from a new game: bought (put in the inventory as a purchase does), set down in the
/// house with the inventory's Use and opened by its READ floater; its popup moves a seed box into
/// the cabinet, which keeps it after a restart, and back onto the inventory's stack.
/// </summary>
[Collection("Engine")]
public class CabinetTests {
	private const string Popup = "UI Root/CabinetPopup/PopupPanel/";
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }

	private static void Click(string path) {
		Assert.NotNull(GameObject.Find(path));
		Program.Click(path);
		Engine.RunFrames(10);
	}

	/// <summary>The popup's badge of the item taken to the selection, then Transfer.</summary>
	private static void Transfer(string id) {
		ItemBadge badge = ((CabinetPopup)Manager<MenuManager>.Instance.Get<Popup>("CabinetPopup")).FindItemBadge(id);
		Click(PathOf(badge.transform));
		Click(Popup + "Content/InformationPanel/TransferButton");
	}

	private static string Stacks(ItemCollection collection) {
		return string.Join(",", collection.Objects.Select(i => i.ID + " " + i.CurrentStage.InventoryData.Stacks));
	}

	/// <summary>A new game with a cabinet set down in front of the player and opened.</summary>
	private static void NewGameWithCabinet(string prefs) {
		StartGameTests.NewGameAfterIntro(prefs);
		Game.ItemSystem.CreateStoredItem("CABINET_WOOD", 1, false, true);
		Click("UI Root/InGameMenu/Anchor_TopLeft/InventoryButton");
		Click("UI Root/InventoryPopup/PopupPanel/Content/Tabs/InventoryTab/Content/ItemGrid/00_ItemBadge");
		Click("UI Root/InventoryPopup/PopupPanel/Content/Tabs/InventoryTab/Content/InformationPanel/UseButton");
		Engine.RunFrames(120);
		Assert.Contains(Game.ItemSystem.Objects, i => i.ID == "CABINET_WOOD");
	}

	[Fact]
	public void ASeedBoxStoredInTheCabinetIsKeptAfterARestartAndGoesBackOntoItsStack() {
		string prefs = StartGameTests.TempPrefs();
		NewGameWithCabinet(prefs);
		Game.ItemSystem.CreateStoredItem("TOMATO_SEEDBOX", 2, false, true);
		Click("UI Root/FloaterObjects/Anchor_Center/READ");
		Transfer("TOMATO_SEEDBOX");
		Assert.Equal("TOMATO_SEEDBOX 1", Stacks(Game.ItemSystem.Inventory));
		Assert.Equal("TOMATO_SEEDBOX 1", Stacks(Game.ItemSystem.Cabinet));
		Click(Popup + "CloseButton");

		StartGameTests.Restart();
		Program.Click("UI Root/StarterPackPopup/PopupPanel/CloseButton");
		Assert.Equal("TOMATO_SEEDBOX 1", Stacks(Game.ItemSystem.Cabinet));

		// Up to the cabinet, as the player taps it, then the storage side of the popup.
		Item cabinet = Game.ItemSystem.Objects.Single(i => i.ID == "CABINET_WOOD");
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(cabinet.CenterPosition);
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(300);
		Click("UI Root/FloaterObjects/Anchor_Center/READ");
		Click(Popup + "Content/SwitchButton");
		Assert.Equal("STORAGE", GameObject.Find(Popup + "TitleBar").GetComponent<UILabel>().text);
		Transfer("TOMATO_SEEDBOX");
		Assert.Equal("TOMATO_SEEDBOX 2", Stacks(Game.ItemSystem.Inventory));
		Assert.Empty(Game.ItemSystem.Cabinet.Objects);
		PlayerPrefs.Save();
		Assert.Empty(QuestTests.Save(prefs).GetProperty("Cabinet").EnumerateArray());
	}

	[Fact]
	public void NothingLeavesTheCabinetForAFullInventory() {
		NewGameWithCabinet(null);
		Game.ItemSystem.CreateStoredItem("LAMP_FRENCH", 1, true, true);
		for(int i = 0; i < 30; i++) {
			Game.ItemSystem.CreateStoredItem("TABLE_WOOD", 1, false, true);
		}
		Click("UI Root/FloaterObjects/Anchor_Center/READ");
		Click(Popup + "Content/SwitchButton");
		Transfer("LAMP_FRENCH");
		Assert.Equal("LAMP_FRENCH 1", Stacks(Game.ItemSystem.Cabinet));
		Assert.Equal(30, Game.ItemSystem.Inventory.Objects.Count);
	}
}
