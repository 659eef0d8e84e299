using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Fishing from a new game, with the rod given as the quests would: a cast from the shore gets a
/// bite from the fish near it, the fish is reeled in with its popup and is still in the inventory
/// after a restart.
/// </summary>
[Collection("Engine")]
public class FishingTests {
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }

	private static bool PopupShown(string name) {
		return Manager<MenuManager>.Instance.Get<Popup>(name).gameObject.activeInHierarchy;
	}

	[Fact]
	public void AFishBitesIsReeledInWithItsPopupAndKeptAfterARestart() {
		// The sea's fish are drawn from the engine's random numbers: the same draw whichever tests ran before.
		UnityEngine.Random.InitState(0);
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Game.ItemSystem.CreateStoredItem("FISHING_ROD");

		// On the east shore, the rod's floater casts into the water in front.
		WorldActionsTests.StandAt(71, 40);
		QuickEquipment quick = Manager<MenuManager>.Instance.QuickEquipment;
		quick.ToggleQuickMenu();
		Engine.RunFrames(30);
		quick.FindButton(ItemEquipmentData.Actions.Fishing).UpdateEquipment();
		Engine.RunFrames(120);
		Program.Click("UI Root/FloaterObjects/Anchor_Center/FISHING_ROD");
		for(int i = 0; i < 60 && Game.FishSystem.FishBiting == null; i++) {
			Engine.RunFrames(60);
		}
		Assert.NotNull(Game.FishSystem.FishBiting);
		string fish = Game.FishSystem.FishBitingItem.ID;
		// Reeling in while it bites.
		Program.Click("UI Root/FloaterObjects/Anchor_Center/FISHING_ROD");
		Engine.RunFrames(300);
		Assert.True(PopupShown("FishCaughtPopup"));
		Assert.Equal(fish, Game.ItemSystem.Inventory.Objects.Single().ID);

		StartGameTests.Restart();
		Assert.Equal(fish, Game.ItemSystem.Inventory.Objects.Single().ID);
	}
}
