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

	private static void StandAt(int x, int z) {
		Player player = Game.Player;
		player.GetComponent<Teleportable>().Teleport(new Vector3(x, GridData.GetHeight(x, z, 0), z), new Vector3(0f, 90f, 0f));
		player.World3D = Game.WorldSystem.FindWorld3D(World3D.Worlds.World);
		Game.CameraSystem.GameCameraFollow.SetInside(false);
		Game.CameraSystem.GameCameraFollow.SnapCameraFollow();
		Engine.RunFrames(60);
	}

	private static bool PopupShown(string name) {
		return Manager<MenuManager>.Instance.Get<Popup>(name).gameObject.activeInHierarchy;
	}

	[Fact]
	public void AFishBitesIsReeledInWithItsPopupAndKeptAfterARestart() {
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		Program.Tap(new Vector2(833.4f, 330.1f));
		Engine.RunFrames(600);
		Game.ItemSystem.CreateStoredItem("FISHING_ROD");

		// On the east shore, the rod's floater casts into the water in front.
		StandAt(71, 40);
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

		Engine.Quit();
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton");
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		Assert.Equal(fish, Game.ItemSystem.Inventory.Objects.Single().ID);
	}
}
