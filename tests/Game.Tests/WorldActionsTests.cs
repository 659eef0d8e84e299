/*
 * Each test builds a fresh game through shared helpers and waits a fixed number of frames after
 * every step before it asserts. Outside combines NewGame with StandAt. Equip goes through the
 * quick equipment menu. TapTile projects a tile through the game camera and taps that screen
 * point. TapFloater clicks a named floater under the UI root. Timers are finished early with
 * Enhance for their full time left. Tests that check saved state set a temporary prefs file before
 * calling StartGameTests.Restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world actions from a new game past the intro, with the tools given as the quests would and
/// the player put outside: taps on floaters run the tools and hand actions through the game's own
/// classes.
/// </summary>
[Collection("Engine")]
public class WorldActionsTests {
	/// <summary>
	/// These read through the manager singletons on every access instead of keeping references, so
	/// they follow whatever the managers hold at that moment.
	/// </summary>
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }
	private static WorldData World { get { return Game.ExteriorWorldData; } }
	private static PlayerStamina Stamina { get { return Manager<DataManager>.Instance.PlayerData.Stamina; } }

	private static Player Outside(int x, int z, params string[] tools) {
		NewGame(tools);
		return StandAt(x, z);
	}

	private static void NewGame(params string[] tools) {
		StartGameTests.NewGameAfterIntro();
		foreach(string tool in tools) {
			Game.ItemSystem.CreateStoredItem(tool);
		}
	}

	/// <summary>The player outside on the tile, facing the next tile east.</summary>
	internal static Player StandAt(int x, int z) {
		Player player = Game.Player;
		// The height comes from GridData at level 0, so the player lands on the ground. A 90
		// degree turn about y faces positive x, which puts the tile in front at x + 1.
		player.GetComponent<Teleportable>().Teleport(new Vector3(x, GridData.GetHeight(x, z, 0), z), new Vector3(0f, 90f, 0f));
		player.World3D = Game.WorldSystem.FindWorld3D(World3D.Worlds.World);
		// The camera is switched to exterior mode and snapped to place, so TapTile's screen
		// projection is correct straight away rather than after the camera has eased over.
		Game.CameraSystem.GameCameraFollow.SetInside(false);
		Game.CameraSystem.GameCameraFollow.SnapCameraFollow();
		Engine.RunFrames(60);
		return player;
	}

	private static void PutAway() {
		Game.Player.EquipedItem.Unequip();
		Engine.RunFrames(120);
	}

	/// <summary>Opens the quick equipment and taps the tool's button.</summary>
	private static void Equip(string action) {
		QuickEquipment quick = Manager<MenuManager>.Instance.QuickEquipment;
		quick.ToggleQuickMenu();
		Engine.RunFrames(30);
		quick.FindButton(HandleData.StringToEnum(ItemEquipmentData.Actions.None, action)).UpdateEquipment();
		Engine.RunFrames(120);
	}

	private static void TapTile(int x, int z) {
		// Projects the tile's centre at ground height into screen space and taps that pixel.
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(x, GridData.GetHeight(x, z, 0), z));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(120);
	}

	private static void TapFloater(string name) {
		Program.Click("UI Root/FloaterObjects/Anchor_Center/" + name);
		Engine.RunFrames(300);
	}

	private static bool Shown(string name) {
		GameObject floater = GameObject.Find("UI Root/FloaterObjects/Anchor_Center/" + name);
		// False when no object is found under that path or when it is inactive.
		return floater != null && floater.activeInHierarchy;
	}

	private static Entity At(int x, int z) {
		// Null when no object occupies the tile.
		return World.ObjectTileDataLayer[x, z] != null ? World.ObjectTileDataLayer[x, z].EntityObject : null;
	}

	private static void OpenQuickInventory() {
		Manager<MenuManager>.Instance.QuickInventory.OnQuickMenuButtonClicked();
		Engine.RunFrames(60);
	}

	[Fact]
	public void ASeedIsPlantedOnPloughedLandWateredGrownAndHarvestedIntoTheSiloOnceItIsBuilt() {
		Outside(30, 40, "HOE", "WATERING_CAN");
		// The suggested hoe ploughs the grass in front as soon as it is taken.
		Equip("Ploughing");
		Assert.True(World.IsFarmGroundAt(31, 40));
		// Once the tile is ploughed, the location check for ploughing fails there.
		Assert.False(GridData.CheckLocation("Ploughing", 0, 31, 40));

		// Three seedboxes are given, and sowing one leaves the two checked below.
		Game.ItemSystem.CreateStoredItem("TOMATO_SEEDBOX", 3);
		PutAway();
		OpenQuickInventory();
		Assert.Equal(QuickInventory.FilterTypes.Farming, Manager<MenuManager>.Instance.QuickInventory.FilterType);
		TapTile(31, 40);
		TapFloater("TOMATO_SEEDBOX");
		Plant plant = (Plant)At(31, 40);
		Assert.Equal("TOMATO_CROP", plant.ID);
		Assert.Equal(2, Game.ItemSystem.Inventory.Objects.Find(i => i.ID == "TOMATO_SEEDBOX").CurrentStage.InventoryData.EffectiveStacks());
		Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();

		Equip("Watering");
		// Each pass waters the plant and then forces its growth timer to finish, so two passes
		// take it through Young and then Adult.
		foreach(PlantStageData.GrowthStates next in new[] { PlantStageData.GrowthStates.Young, PlantStageData.GrowthStates.Adult }) {
			TapFloater("WATERING_CAN");
			Assert.True(plant.ReceivedWater);
			Assert.False(Shown("WATERDROP"));
			TimeEvent grow = (TimeEvent)plant.GameEvent;
			// Moving the timer forward by its whole remaining time ends it. The frames that follow
			// let the game finish the event, which clears GameEvent.
			grow.Enhance(grow.TimeLeft, false);
			Engine.RunFrames(300);
			Assert.Null(plant.GameEvent);
			Assert.Equal(next, plant.CurrentStage.GrowthState);
		}
		PutAway();
		// The silo is not built yet, so it has no room: the harvest is refused with the message,
		// whose button leads to the silo's build.
		TapFloater("HARVEST");
		Assert.Same(plant, At(31, 40));
		Assert.Empty(Game.ItemSystem.Silo.Objects);
		Assert.Equal(FeedbackMessage.MessageTypes.SiloFull, ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).MessageType);
		// Five gems are added before the three clicks that go from the message's button through
		// the resource popup to the silo's build.
		Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(5);
		foreach(string button in new[] { "FeedbackMessage/PopupPanel/Content/ContinueButton", "ResourcePopup/PopupPanel/Content/UpgradeButton", "BuildPopup/PopupPanel/Content/BuildButton" }) {
			Program.Click("UI Root/" + button);
			Engine.RunFrames(60);
		}
		TimeEvent build = (TimeEvent)Game.StructureSystem.Objects.Find(s => s.ID == "SILO").GameEvent;
		build.Enhance(build.TimeLeft, false);
		// The build finishes once the player comes near the silo.
		StandAt(38, 44);
		Engine.RunFrames(600);
		StandAt(30, 40);

		TapFloater("HARVEST");
		Assert.Null(At(31, 40));
		Assert.Equal(3, Game.ItemSystem.Silo.Objects.Find(i => i.ID == "TOMATO").CurrentStage.InventoryData.EffectiveStacks());
		Assert.Equal(2 + 1 + 5, Manager<LevelManager>.Instance.XP);
		// The built silo holds 40: a harvest of 3 more past that is refused too.
		Game.ItemSystem.CreateStoredItem("TOMATO", 36);
		Assert.True(Game.ItemSystem.Silo.ReachedMax("TOMATO", 3));
	}

	/// <summary>A tomato sown on ploughed land and watered, so its timer runs.</summary>
	private static Plant GrowingTomato() {
		Outside(30, 40, "HOE", "WATERING_CAN");
		Equip("Ploughing");
		Game.ItemSystem.CreateStoredItem("TOMATO_SEEDBOX", 1);
		PutAway();
		OpenQuickInventory();
		TapTile(31, 40);
		TapFloater("TOMATO_SEEDBOX");
		Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
		Equip("Watering");
		// Watering starts the growth timer, so callers can cast GameEvent to TimeEvent.
		TapFloater("WATERING_CAN");
		return (Plant)At(31, 40);
	}

	[Fact]
	public void TheTimersFloaterFinishesAGrowingPlantAtOnceWithItsSpeedUps() {
		Plant plant = GrowingTomato();
		Currency speedUps = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps;
		speedUps.Add(3);
		int required = ((TimeEvent)plant.GameEvent).SpeedUpsRequired(true);
		// The test expects a real charge, and it also relies on the cost being at most the 3
		// speed-ups just added.
		Assert.True(required > 0);

		TapFloater("ENHANCERSPROGRESSBARFLOATER/SpeedUps");
		Assert.Null(plant.GameEvent);
		Assert.Equal(PlantStageData.GrowthStates.Young, plant.CurrentStage.GrowthState);
		Assert.Equal(3 - required, speedUps.Amount);
	}

	[Fact]
	public void TooFewSpeedUpsAreRefusedWithTheMessageAndTheTimerRunsOn() {
		Plant plant = GrowingTomato();
		TimeEvent grow = (TimeEvent)plant.GameEvent;

		// A new game holds no speed-ups, as the assert below confirms, so the tap is refused.
		TapFloater("ENHANCERSPROGRESSBARFLOATER/SpeedUps");
		Assert.Same(grow, plant.GameEvent);
		Assert.True(grow.TimeLeft > 0);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount);
		FeedbackMessage message = (FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage");
		Assert.Same(message, Manager<MenuManager>.Instance.Messages.Current);
		Assert.Equal(FeedbackMessage.MessageTypes.NotEnoughGemsPremium, message.MessageType);
	}

	[Fact]
	public void ToolsSpendStaminaAreRefusedWithoutAndItComesBackOverTime() {
		Outside(30, 40, "HOE");
		// With stamina at 1, ploughing costs the last point and leaves 0.
		Stamina.Stamina = 1;
		// The suggested hoe is used on the grass in front as soon as it is taken.
		Equip("Ploughing");
		Assert.True(World.IsFarmGroundAt(31, 40));
		Assert.Equal(0, Stamina.Stamina);

		TapFloater("HOE");
		// Counts farm ground over x 29 to 32 and z 38 to 42. A count of exactly one means the
		// second tap ploughed nothing.
		Assert.Equal(1, Enumerable.Range(29, 4).SelectMany(x => Enumerable.Range(38, 5).Select(z => World.IsFarmGroundAt(x, z))).Count(f => f));
		Assert.Equal(FeedbackMessage.MessageTypes.FirstTimeNoStamina, ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).MessageType);

		TimeEvent regenerate = (TimeEvent)Stamina.GameEvent;
		// Moving the regeneration timer forward by two durations restores two points, taking
		// stamina from 0 to 2.
		regenerate.Enhance(2 * regenerate.Duration, false);
		Engine.RunFrames(1);
		Assert.Equal(2, Stamina.Stamina);
	}

	[Fact]
	public void AHoleIsDugAnItemBuriedInItAndDugUpAgain() {
		Player player = Outside(30, 40, "SHOVEL");
		Assert.False(GridData.CheckLocation("Burying", 0, 31, 40));
		Equip("Digging");
		Hole hole = Game.HoleSystem.Objects.Single();
		Assert.Equal(new[] { 31, 40 }, new[] { hole.DataPositionX, hole.DataPositionZ });
		Assert.True(GridData.CheckLocation("Burying", 0, 31, 40));

		PutAway();
		Game.ItemSystem.CreateStoredItem("YELLOW_BOXFISH");
		OpenQuickInventory();
		// With an open hole in front, the quick inventory switches to the burying filter by
		// itself.
		Assert.Equal(QuickInventory.FilterTypes.Burying, Manager<MenuManager>.Instance.QuickInventory.FilterType);
		TapTile(31, 40);
		TapFloater("YELLOW_BOXFISH");
		Assert.True(hole.Closed);
		Assert.Equal("YELLOW_BOXFISH", hole.BuriedItem.ID);
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.False(GridData.CheckLocation("Burying", 0, 31, 40));

		Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
		// Equipping the shovel again digs the hole open and puts the buried item back in the
		// inventory.
		Equip("Digging");
		Assert.False(hole.Closed);
		Assert.Equal("YELLOW_BOXFISH", Game.ItemSystem.Inventory.Objects.Single().ID);
		Assert.Equal(Character.Modes.Idle, player.Mode);
	}

	[Fact]
	public void ABulbOfferedAtAnOpenHoleIsPlantedThereAndGrowsIntoItsFlowerKeptAfterARestart() {
		Outside(30, 40, "SHOVEL", "WATERING_CAN");
		// The temporary prefs file is set here, so the save that Restart reloads goes to it.
		PlayerPrefs.FilePath = StartGameTests.TempPrefs();
		Equip("Digging");
		PutAway();
		// The four gems added here are all spent on the bulb, which is why the balance is 0 after
		// planting.
		Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(4);
		OpenQuickInventory();
		Assert.Equal(QuickInventory.FilterTypes.Burying, Manager<MenuManager>.Instance.QuickInventory.FilterType);
		TapTile(31, 40);
		// The bulb is offered from the catalogue among the bar's items: its button is tapped.
		Manager<MenuManager>.Instance.QuickInventory.GetComponentsInChildren<QuickInventoryButton>().Single(b => b.Item != null && b.Item.ID == "TULIP_BULB").SelectButton();
		Engine.RunFrames(30);
		TapFloater("TULIP_BULB");
		Plant tulip = (Plant)At(31, 40);
		Assert.Equal("TULIP", tulip.ID);
		// Planting into the hole uses it up, so no hole is left.
		Assert.Empty(Game.HoleSystem.Objects);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();

		Equip("Watering");
		TapFloater("WATERING_CAN");
		TimeEvent grow = (TimeEvent)tulip.GameEvent;
		grow.Enhance(grow.TimeLeft, false);
		Engine.RunFrames(300);
		Assert.True(tulip.FullGrown);
		StartGameTests.Restart();
		Assert.True(((Plant)At(31, 40)).FullGrown);
	}

	[Fact]
	public void ARockBreaksAfterItsHitsWithThePickaxe() {
		NewGame("PICKAXE");
		Entity rock = Game.EntitySystem.Objects.First(e => e.ID == "ROCK");
		// Standing one tile west and facing east puts the rock in front.
		StandAt(rock.DataPositionX - 1, rock.DataPositionZ);
		Assert.False(rock.Interactable);
		// Equipping the pickaxe strikes once. The two taps that follow strike again, and the third
		// strike breaks the rock.
		Equip("Damaging");
		Assert.Equal(1, rock.DamageTaken);
		TapFloater("PICKAXE");
		Assert.Equal(2, rock.DamageTaken);
		TapFloater("PICKAXE");
		// Unity's == reports a destroyed object as null even while the reference is still held, so
		// Assert.Null would not see the rock as gone.
		Assert.True(rock == null);
		Assert.DoesNotContain(Game.EntitySystem.Objects, e => e == rock);
	}

	[Fact]
	public void AFruitTreeDropsItsFruitGrowsTheNextAndIsCutDown() {
		NewGame("AXE");
		Plant tree = Game.PlantSystem.Objects.First(p => p.Data.Category == PlantData.Categories.Tree);
		Assert.NotNull(tree.FruitTree.Fruit);
		StandAt(tree.DataPositionX - 1, tree.DataPositionZ);

		TapFloater("SHAKE");
		Assert.Null(tree.FruitTree.Fruit);
		// Shaking drops the fruit as a PickUp item in the world.
		Assert.Contains(Game.ItemSystem.Objects, i => i.ID == tree.FruitTree.FruitType && i.Property == Entity.Properties.PickUp);
		TimeEvent spawn = (TimeEvent)tree.GameEvent;
		spawn.Enhance(spawn.TimeLeft, false);
		Engine.RunFrames(300);
		Assert.NotNull(tree.FruitTree.Fruit);
		Assert.Null(tree.GameEvent);

		int trees = Game.PlantSystem.Objects.Count;
		// Equipping the axe fells the tree in front at once.
		Equip("Cutting");
		Assert.True(tree == null);
		Assert.Equal(trees - 1, Game.PlantSystem.Objects.Count);
	}

	[Fact]
	public void TheIslandsTreesComeBackFromTheSaveWithTheirFruitAndAShakenOneWithout() {
		NewGame();
		PlayerPrefs.FilePath = StartGameTests.TempPrefs();
		Plant shaken = Game.PlantSystem.Objects.First(p => p.Data.Category == PlantData.Categories.Tree);
		int x = shaken.DataPositionX, z = shaken.DataPositionZ;
		StandAt(x - 1, z);
		TapFloater("SHAKE");
		StartGameTests.Restart();
		List<Plant> trees = Game.PlantSystem.Objects.FindAll(p => p.Data.Category == PlantData.Categories.Tree);
		Assert.Contains(trees, tree => tree.DataPositionX == x && tree.DataPositionZ == z);
		// Every tree must come back full grown, and shakable exactly when it is not the one shaken
		// before the restart.
		Assert.All(trees, tree => Assert.True(tree.FullGrown && tree.FruitTree.Shakable != (tree.DataPositionX == x && tree.DataPositionZ == z)));
	}

	[Fact]
	public void TheNetCatchesABugInReachWithItsPopupButNotOneFurtherOff() {
		Player player = Outside(30, 40, "BUG_NET");
		Equip("Catching");
		int held = Game.ItemSystem.Inventory.Objects.Count;
		Insect bug = Game.InsectSystem.ActiveInsects.First();
		// The name is taken before the catch, because the bug compares equal to null afterwards.
		string caught = bug.InsectName.ToString();

		// West of the bug and facing it: two tiles off the net misses, half a tile off it catches.
		foreach(float apart in new[] { 2f, 0.5f }) {
			Vector3 at = bug.CachedTransform.position;
			player.GetComponent<Teleportable>().Teleport(new Vector3(at.x - apart, player.CachedTransform.position.y, at.z), new Vector3(0f, 90f, 0f));
			player.UseEquipment();
			Engine.RunFrames(300);
			Assert.Equal(apart < 1f, bug == null);
		}
		Assert.Equal(held + 1, Game.ItemSystem.Inventory.Objects.Count);
		Assert.Equal(caught, Game.ItemSystem.Inventory.Objects.Last().ID);
		Assert.True(Manager<MenuManager>.Instance.Get<Popup>("BugCaughtPopup").gameObject.activeInHierarchy);
	}

	[Fact]
	public void AWashedUpShellPickedUpShowsItsLengthAndRecordInItsPopupAndTheRecordIsSaved() {
		// The temporary prefs file is passed in from the start, so the record is saved for the
		// restart at the end.
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Item shell = Game.ItemSystem.Objects.First(i => i.CurrentStage.IsSpawnedShell);
		int x = shell.DataPositionX, z = shell.DataPositionZ;
		// On the land beside it, a tap on it, then its floater.
		int[] beside = new[] { new[] { x - 1, z }, new[] { x + 1, z }, new[] { x, z - 1 }, new[] { x, z + 1 } }.First(t => !World.IsWaterAt(t[0], t[1]) && At(t[0], t[1]) == null);
		StandAt(beside[0], beside[1]);
		TapTile(x, z);
		TapFloater("PICKUP");
		const string Content = "CollectableCaughtPopup/PopupPanel/Content/";
		float length = shell.CurrentStage.CollectableData.Length;
		Assert.True(length > 0f);
		Assert.Equal(length.ToString("F"), StartGameTests.Label(Content + "InformationPanel/Information/Length/Label"));
		// On the first pickup, the record shown equals the shell's own length.
		Assert.Equal(length.ToString("F"), StartGameTests.Label(Content + "InformationPanel/Information/Record/Label"));
		Program.Click("UI Root/" + Content + "ContinueButton");
		Engine.RunFrames(60);
		Assert.False(Manager<MenuManager>.Instance.PopupActive);

		StartGameTests.Restart();
		// After the restart, the local record is read back and must still equal the shell's
		// length.
		Assert.Equal(length, Manager<LeaderboardManager>.Instance.GetLocalRecord("Shell_SHELL_CONCH"));
	}
}
