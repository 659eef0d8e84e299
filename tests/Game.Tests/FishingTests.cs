using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Fishing from a new game, with the rod given as the quests would: a cast from the shore gets a
/// bite from the fish near it, the fish is reeled in with its popup and is still in the inventory
/// after a restart; a bite let go, the fish swims off and comes back; fish food draws a fish away from the bobber.
/// </summary>
[Collection("Engine")]
public class FishingTests {
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }

	private static bool PopupShown(string name) {
		return Manager<MenuManager>.Instance.Get<Popup>(name).gameObject.activeInHierarchy;
	}

	[Fact]
	public void AfterACatchContinueClosesThePopupAndTheNextTapWalksOnToTheNet() {
		// The sea's fish are drawn from the engine's random numbers: the same draw whichever tests ran before.
		UnityEngine.Random.InitState(0);
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Game.ItemSystem.CreateStoredItem("FISHING_ROD");
		Game.ItemSystem.CreateStoredItem("BUG_NET");
		string fish = CatchAFish();
		Assert.Equal(fish, Game.ItemSystem.Inventory.Objects.Single().ID);
		Assert.False(PopupShown("FishCaughtPopup"));
		Assert.False(Manager<MenuManager>.Instance.PopupActive);

		// A tap six tiles west walks the player there.
		Vector3 from = Game.Player.CachedTransform.position;
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(from + new Vector3(-6f, 0f, 0f));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(300);
		Assert.True(Vector3.Distance(from, Game.Player.CachedTransform.position) > 4f);
		// A tap on the water (tile 77 40) walks back to the shore, not onto the water.
		point = Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(77f, 0f, 40f));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(600);
		Vector3 stop = Game.Player.CachedTransform.position;
		Assert.True(stop.x > 69f);
		Assert.False(Game.ExteriorWorldData.IsWaterAt(Mathf.RoundToInt(stop.x), Mathf.RoundToInt(stop.z)));

		// The net: a bug's popup closes with Continue too.
		CatchABug();
		Assert.False(Manager<MenuManager>.Instance.PopupActive);

		StartGameTests.Restart();
		Assert.Contains(Game.ItemSystem.Inventory.Objects, i => i.ID == fish);

		// A bite let go: the fish swims off and fades out, then comes back as a new fish.
		WorldActionsTests.StandAt(71, 40);
		Cast();
		for(int i = 0; i < 60 && Game.FishSystem.FishBiting == null; i++) {
			Engine.RunFrames(60);
		}
		Fish escaped = Game.FishSystem.FishBiting;
		Assert.NotNull(escaped);
		Engine.RunFrames(600);
		Assert.Equal(1f, escaped.SilhouetteChild.GetComponent<Renderer>().material.GetColor("_TintColor").a);
	}

	[Fact]
	public void AFishSwimmingToTheBobberTurnsToFishFoodThrownIn() {
		UnityEngine.Random.InitState(0);
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Game.ItemSystem.CreateStoredItem("FISHING_ROD");
		Game.ItemSystem.CreateStoredItem("FISH_FOOD_BASIC");
		WorldActionsTests.StandAt(71, 40);
		Cast();
		Fish fish = null;
		for(int i = 0; i < 700 && fish == null; i++) {
			Engine.RunFrames(5);
			fish = Engine.SceneObjects().Select(go => go.GetComponent<Fish>()).FirstOrDefault(f => f != null && f.FoodObject != null);
		}
		Assert.Equal("Bobber(Clone)", fish.FoodObject.name);
		// The food, chosen in the quick inventory and thrown in by the bobber, is what the fish goes for.
		QuickInventory quick = Manager<MenuManager>.Instance.QuickInventory;
		quick.ToggleQuickMenu();
		Engine.RunFrames(30);
		quick.FindButton("FISH_FOOD_BASIC").SelectButton();
		quick.UseSelection();
		Engine.RunFrames(20);
		Assert.Equal("FishFood", fish.FoodObject.name);
	}

	/// <summary>On the east shore, a cast and the bite reeled in; its popup's Continue. Returns what bit.</summary>
	internal static string CatchAFish() {
		WorldActionsTests.StandAt(71, 40);
		Cast();
		for(int i = 0; i < 60 && Game.FishSystem.FishBiting == null; i++) {
			Engine.RunFrames(60);
		}
		Assert.NotNull(Game.FishSystem.FishBiting);
		// The bite bar stands at the bobber while the fish bites.
		Assert.True(Game.FishSystem.CatchFishBarFloater.gameObject.activeInHierarchy);
		string fish = Game.FishSystem.FishBitingItem.ID;
		Program.Click("UI Root/FloaterObjects/Anchor_Center/FISHING_ROD");
		Engine.RunFrames(300);
		Assert.True(PopupShown("FishCaughtPopup"));
		Program.Click("UI Root/FishCaughtPopup/PopupPanel/Content/ContinueButton");
		Engine.RunFrames(60);
		return fish;
	}

	/// <summary>The rod put away, the net taken, the player half a tile west of a bug, facing it: the net's floater; its popup's Continue.</summary>
	internal static void CatchABug() {
		Game.Player.EquipedItem.Unequip();
		Engine.RunFrames(120);
		QuickEquipment quick = Manager<MenuManager>.Instance.QuickEquipment;
		quick.ToggleQuickMenu();
		Engine.RunFrames(30);
		quick.FindButton(ItemEquipmentData.Actions.Catching).UpdateEquipment();
		Engine.RunFrames(120);
		Vector3 from = Game.Player.CachedTransform.position;
		Insect bug = Game.InsectSystem.ActiveInsects.OrderBy(i => (i.CachedTransform.position - from).sqrMagnitude).First();
		// Beside the nearest bug, which wanders meanwhile, then stepped up to it.
		WorldActionsTests.StandAt(Mathf.RoundToInt(bug.CachedTransform.position.x) - 1, Mathf.RoundToInt(bug.CachedTransform.position.z));
		Vector3 at = bug.CachedTransform.position;
		Game.Player.GetComponent<Teleportable>().Teleport(new Vector3(at.x - 0.5f, Game.Player.CachedTransform.position.y, at.z), new Vector3(0f, 90f, 0f));
		Engine.RunFrames(5);
		Program.Click("UI Root/FloaterObjects/Anchor_Center/BUG_NET");
		Engine.RunFrames(300);
		Assert.True(PopupShown("BugCaughtPopup"));
		Program.Click("UI Root/BugCaughtPopup/PopupPanel/Content/ContinueButton");
		Engine.RunFrames(60);
	}

	private static void Cast() {
		QuickEquipment quick = Manager<MenuManager>.Instance.QuickEquipment;
		quick.ToggleQuickMenu();
		Engine.RunFrames(30);
		quick.FindButton(ItemEquipmentData.Actions.Fishing).UpdateEquipment();
		Engine.RunFrames(120);
		Program.Click("UI Root/FloaterObjects/Anchor_Center/FISHING_ROD");
	}
}
