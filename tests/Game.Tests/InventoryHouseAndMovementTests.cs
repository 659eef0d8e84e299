/*
 * Engine tests of a new game just past the intro. Each test starts its own game with
 * NewGameAfterIntro, drives the UI by clicks, taps and frames run, and then checks game state.
 * SavedGame writes the save before reading it back, so assertions on the saved text see the state
 * of that moment.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class InventoryHouseAndMovementTests {
	private const string QuickInventoryExpand = "UI Root/InGameMenu/Anchor_TopLeft/InventoryButton/QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton";
	private const string Badges = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/InventoryTab/Content/ItemGrid/";
	private const string Settings = "UI Root/InventoryPopup/PopupPanel/Content/Tabs/SettingsTab/Content/";

	private static GameManager Game { get { return Manager<GameManager>.Instance; } }

	/// <summary>A double tap on the item opens the tool bar on it; its pick-up button stores it.</summary>
	private static Item PickUp(string id) {
		Item item = Game.ItemSystem.Objects.First(i => i.ID == id);
		// WorldToScreenPoint gives pixel x and y plus depth in z; only x and y go to the tap.
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(item.CenterPosition);
		Program.Tap(new Vector2(point.x, point.y));
		// Both taps land before any frame runs; the 60 frames after them let the tool bar appear
		// before PickUpButton is clicked.
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(60);
		Program.Click("PickUpButton");
		Engine.RunFrames(60);
		Program.Click("UI Root/InGameMenu/Anchor_BottomRight/ToolBar/CloseButton");
		Engine.RunFrames(10);
		return item;
	}

	private static string SavedGame() {
		// SaveGame writes the current state to PlayerPrefs first, so the string read under SAVE_ID
		// is the state of this moment and asserts can search its text.
		HandleData.SaveGame();
		return PlayerPrefs.GetString(HandleData.SAVE_ID);
	}

	[Fact]
	public void AnItemPickedUpIsDroppedInFrontOfThePlayerFromTheQuickInventory() {
		StartGameTests.NewGameAfterIntro();
		Item bed = PickUp("BED_BLUE_FOOTBOARD");
		Assert.Contains(bed, Game.ItemSystem.Inventory.Objects);

		Program.Click(QuickInventoryExpand);
		Engine.RunFrames(120);
		QuickInventory quickInventory = Manager<MenuManager>.Instance.QuickInventory;
		// Expanding the quick inventory with the bed stored puts it in Dropping mode with the bed
		// selected, and a non-zero drop target shows a place to drop it was found.
		Assert.Equal(QuickInventory.FilterTypes.Dropping, quickInventory.FilterType);
		Assert.Same(bed, quickInventory.SelectedItem);
		Assert.NotEqual(Vector3.zero, Game.Player.AreaIndicators.DropIndicator.TargetArea);

		quickInventory.UseSelection();
		Engine.RunFrames(120);

		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.False(quickInventory.Open);
		Assert.Contains(bed, Game.ItemSystem.Objects);
		// The drop is checked in the world grid too: the tile at the bed's data position must hold
		// the bed itself.
		Assert.Same(bed, Game.Player.World3D.WorldData.ObjectTileDataLayer[bed.DataPositionX, bed.DataPositionZ].EntityObject);
		Assert.Contains("BED_BLUE_FOOTBOARD", SavedGame());
	}

	[Fact]
	public void ABadgeTappedInTheInventoryIsSelectedAndUseCoversTheRoomWithAWallpaper() {
		StartGameTests.NewGameAfterIntro();
		Item wallpaper = Game.ItemSystem.CreateStoredItem("WALLPAPER_BAMBOO", 1, false, true);
		RoomData room = Manager<DataManager>.Instance.PlayerData.House.GetRoomData(Game.Player.CachedTransform.position);
		// The wall's ID before the change is kept, since the wallpaper it replaces goes back to
		// the inventory.
		string oldWall = room.WallDeployer.ID;

		Program.Click("InventoryButton");
		Program.Click(Badges + "00_ItemBadge");
		Assert.Contains("Selected", GameObject.Find(Badges + "00_ItemBadge").GetComponentsInChildren<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
		Program.Click("UseButton");
		Engine.RunFrames(120);

		Assert.Same(wallpaper, room.WallDeployer);
		// After use the new wallpaper is gone from the inventory and the old wall's item is the
		// only one left.
		Assert.Equal(new[] { oldWall }, Game.ItemSystem.Inventory.Objects.Select(i => i.ID));
		Assert.Contains("\"Wall\":\"WALLPAPER_BAMBOO\"", SavedGame());
	}

	[Fact]
	public void OnlyAPlaceableItemIsDroppedOnAFreeFlatSurfaceAndIsLinkedToIt() {
		StartGameTests.NewGameAfterIntro();
		// The table stands on grid tile 42,38; the lamp and the fence are only stored.
		Item table = Game.ItemSystem.CreateItem("TABLE_WOOD", 42, 38, 1);
		Item lamp = Game.ItemSystem.CreateStoredItem("LAMP_FRENCH", 1, false, true);
		Game.ItemSystem.CreateStoredItem("FENCE_WOOD_MIDDLE", 1, false, true);
		QuickInventory quickInventory = Manager<MenuManager>.Instance.QuickInventory;
		Program.Click(QuickInventoryExpand);

		Item fence = Game.ItemSystem.Inventory.Objects.First(i => i.ID == "FENCE_WOOD_MIDDLE");
		quickInventory.UpdateSelection(quickInventory.FindButton("FENCE_WOOD_MIDDLE"));
		// A free tile for dropping lies beside the table, yet the fence aimed at the table is
		// refused: DropItem returns null and the fence stays stored.
		Assert.True(GridData.CheckLocation("Dropping", 1, 42, 37));
		Game.ItemSystem.TargetPosition = table.CachedTransform.position;
		Assert.Null(Game.ItemSystem.DropItem(fence));
		Assert.Contains(fence, Game.ItemSystem.Inventory.Objects);

		quickInventory.UpdateSelection(quickInventory.FindButton("LAMP_FRENCH"));
		// Before the lamp is dropped the table's tile accepts a drop; afterwards the check fails,
		// while the tile layer still holds the table and lamp and table are linked both ways.
		Assert.True(GridData.CheckLocation("Dropping", 1, 42, 38));
		Game.ItemSystem.TargetPosition = table.CachedTransform.position;
		Game.ItemSystem.DropItem(lamp);

		Assert.Same(table, lamp.CurrentStage.WorldData.LinkedItem);
		Assert.Same(lamp, table.CurrentStage.WorldData.LinkedItem);
		Assert.Same(table, Game.Player.World3D.WorldData.ObjectTileDataLayer[42, 38].EntityObject);
		Assert.False(GridData.CheckLocation("Dropping", 1, 42, 38));
		Assert.Contains("\"LinkedItem\":{", SavedGame());
	}

	[Fact]
	public void ThePlayerWalksAroundFurnitureAndStaysWhenNoPathLeadsToTheTarget() {
		StartGameTests.NewGameAfterIntro();
		Player player = Game.Player;
		player.CachedTransform.position = new Vector3(150f, 0.5f, 41.5f);
		player.SetNavigating(new Vector3(146f, 0.5f, 41.5f));
		bool throughTheBed = false;
		// Stops once navigation ends or after 600 frames, checking each frame whether the player
		// entered the box x 147.5 to 148.5, z 40.5 to 42.5, which the test treats as the bed.
		for(int frame = 0; frame < 600 && player.Mode == Character.Modes.Navigating; frame++) {
			Engine.RunFrames(1);
			Vector3 p = player.CachedTransform.position;
			throughTheBed |= p.x > 147.5f && p.x < 148.5f && p.z > 40.5f && p.z < 42.5f;
		}
		Assert.False(throughTheBed);
		Assert.Equal(Character.Modes.Idle, player.Mode);
		// A squared distance under 0.05 means the player stopped within about 0.22 units of the
		// target.
		Assert.True((player.CachedTransform.position - new Vector3(146f, 0.5f, 41.5f)).sqrMagnitude < 0.05f);

		// A tile closed in on every side by fences.
		foreach(int[] d in new[] { new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, -1 }, new[] { 0, 1 } }) {
			Game.ItemSystem.CreateItem("FENCE_WOOD_MIDDLE", 42 + d[0], 44 + d[1], 1);
		}
		Engine.RunFrames(2);
		Vector3 before = player.CachedTransform.position;
		player.SetNavigating(ObjectSystem<Item>.GridToWorld(42, 44, 1));
		Engine.RunFrames(60);
		Assert.Equal(Character.Modes.Idle, player.Mode);
		// With the target tile walled in, the player must not move at all: the position is
		// compared exactly, with no tolerance.
		Assert.Equal(before, player.CachedTransform.position);
	}

	[Fact]
	public void SoundOffSilencesSoundEffectsAndASecondLanguageChangesTheTextsBothKept() {
		StartGameTests.NewGameAfterIntro();
		Program.Click("InventoryButton");
		Program.Click("SettingsTabButton");
		Program.Click(Settings + "Settings/SettingsPanel/Table/01_SoundSettings/Sound/SoundButton");
		Assert.False(Manager<DataManager>.Instance.Options.SoundEnabled);
		Assert.Contains("\"Sound\":false", SavedGame());

		Manager<AudioManager>.Instance.Play("quick-menu-uitschuiven");
		Manager<AudioManager>.Instance.Play("Music2");
		// Sound off mutes a sound effect but not music: the effect's source is muted, the music's
		// is not.
		Assert.True(Manager<AudioManager>.Instance.GetAudioObject("quick-menu-uitschuiven").Source.mute);
		Assert.False(Manager<AudioManager>.Instance.GetAudioObject("Music2").Source.mute);

		Program.Click(Settings + "Settings/SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton");
		// The first button of the language list picks German; 200 frames run before the tab title
		// is read.
		Program.Click(Settings + "LanguageSelect/LanguageTable/01_LanguageButton");
		Engine.RunFrames(200);
		Assert.Equal(LocalizationManager.Languages.German, Manager<LocalizationManager>.Instance.Language);
		Assert.Equal("Einstellungen", GameObject.Find("SettingsTabButton").transform.Find("Selected/Title/Title").GetComponent<UILabel>().text);
		Assert.Equal((int)LocalizationManager.Languages.German, PlayerPrefs.GetInt("Language"));
	}

	[Fact]
	public void TheWorldMapMarksMooseWhereHeStandsSeenThroughTheMapCamera() {
		StartGameTests.NewGameAfterIntro();
		Program.Click("WorldMapButton");
		Engine.RunFrames(10);
		// Single fails unless exactly one floater marks an NPC; that NPC is taken as Moose.
		WorldMapButtonFloater marker = Manager<MenuManager>.Instance.FloaterObjects.GetComponentsInChildren<WorldMapButtonFloater>().Single(f => f.Entity is NPC);
		NPC moose = (NPC)marker.Entity;
		Camera mapCamera = Manager<MenuManager>.Instance.WorldMapMenu.WorldMapCamera.CachedCamera;
		Vector3 onMap = mapCamera.WorldToViewportPoint(moose.CachedTransform.position);
		// Viewport coordinates run from 0 to 1 across the visible screen, so Moose lies inside the
		// map camera's view.
		Assert.True(onMap.x > 0f && onMap.x < 1f && onMap.y > 0f && onMap.y < 1f);
		// The game camera, in the house, does not see Moose; the marker is on the map all the same.
		Vector3 inGame = Game.CameraSystem.GameCamera.WorldToViewportPoint(moose.CachedTransform.position);
		Assert.False(inGame.x > 0f && inGame.x < 1f);
		Vector3 marked = marker.CachedTransform.localPosition;
		// The marker must sit within 400 units of its parent's origin on x and y; the message
		// shows the position on failure.
		Assert.True(Mathf.Abs(marked.x) < 400f && Mathf.Abs(marked.y) < 400f, marked.ToString());
	}

	[Fact]
	public void TheNineKeyOpensTheDebugMenuAndALeafOptionLogsItsTitle() {
		StartGameTests.NewGameAfterIntro();
		Program.Key(KeyCode.Alpha9, 1);
		Assert.True(Manager<MenuManager>.Instance.DebugPopups.Assigned);
		Program.Click("UI Root/DebugPopup/PopupPanel/Content/Options/01_DebugButton");
		// After the first click the same button shows "[2] Audio log off"; clicking it logs that
		// title without the bracketed prefix.
		Assert.Equal("[2] Audio log off", GameObject.Find("UI Root/DebugPopup/PopupPanel/Content/Options/01_DebugButton/Title").GetComponent<UILabel>().text);
		Assert.Equal("Audio log off", StartGameTests.ClickAndLog("UI Root/DebugPopup/PopupPanel/Content/Options/01_DebugButton").Trim());
		Program.Click("UI Root/DebugPopup/PopupPanel/BackButton");
		Program.Click("UI Root/DebugPopup/PopupPanel/BackButton");
		Assert.False(Manager<MenuManager>.Instance.DebugPopups.Assigned);
	}

	[Fact]
	public void MooseFarmingQuestRunsItsTutorialStepByStepAfterTheIntro() {
		StartGameTests.NewGameAfterIntro();
		QuestTree moose = Manager<QuestManager>.Instance.QuestTrees.Find(t => t.QuestGiver == NPC.NPCType.Moose);
		// StartQuest takes no arguments, so the Moose tree and its Farming quest are set on the
		// manager first.
		Manager<QuestManager>.Instance.LastRequestedTree = moose;
		Manager<QuestManager>.Instance.LastRequestedQuest = moose.Quests.Find(q => q.DialogID == "Farming");
		Manager<QuestManager>.Instance.StartQuest();
		Engine.RunFrames(120);

		TutorialManager tutorial = Manager<TutorialManager>.Instance;
		UILabel text = GameObject.Find("UI Root/InGameMenu/Anchor_Top/TextBarPanel/TextBar/Text").GetComponent<UILabel>();
		Assert.Equal("FarmingOpenEquipment", tutorial.TutorialInfo.CurrentStep.name);
		Assert.Equal("Open your tools with the button at the bottom right.", text.text);

		Program.Click("UI Root/InGameMenu/Anchor_BottomRight/EquipmentButton/QuickEquipment/QuickEquipmentPanel/Bar/ExpandButton");
		Engine.RunFrames(120);
		Assert.Equal("FarmingPlough", tutorial.TutorialInfo.CurrentStep.name);
		Assert.Equal("Pick the hoe and plough the grass in front of you.", text.text);
	}
}
