using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Moose's Farming quest from a new game through the device's commands only: the hoe he gives
/// ploughs, the seed box he gives is sown, and the quest pays its reward with a level-up.
/// </summary>
[Collection("Engine")]
public class FarmingQuestTests {
	private const string QuickEquipment = "UI Root/InGameMenu/Anchor_BottomRight/EquipmentButton/QuickEquipment/QuickEquipmentPanel/Bar/";

	/// <summary>Taps the point the screen lists for the world object.</summary>
	private static void TapListed(string entry, int frames) {
		Match match = Regex.Match(Program.Screen("UI Root"), "world " + entry + " tile \\d+ \\d+ tap ([\\d.]+) ([\\d.]+)");
		Assert.True(match.Success, entry + " is not on the screen");
		Program.Tap(new Vector2(float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)));
		Engine.RunFrames(frames);
	}

	private static void Click(string name, int frames) {
		Program.Click(name);
		Engine.RunFrames(frames);
	}

	private static void TalkToMoose(params string[] buttons) {
		TapListed("NPC Moose", 200);
		Click("TALK", 60);
		foreach(string button in buttons) {
			Click(button, 30);
		}
		Engine.RunFrames(120);
	}

	[Fact]
	public void MoosesHoePloughsHisSeedBoxIsSownAndTheQuestPaysWithALevelUp() {
		QuestTests.NewGameAfterIntro(null);
		TapListed("Entity BUILDING_DOOR\\(Clone\\)", 600);
		TalkToMoose(Enumerable.Repeat("ContinueButton", 6).ToArray());
		TalkToMoose("AnswerButton3", "ContinueButton", "AnswerButton1", "ContinueButton");

		Click(QuickEquipment + "ExpandButton", 60);
		Click(QuickEquipment + "Items/ItemsPanel/Grid/00_QuickEquipmentButton", 200);
		Click(QuickEquipment + "ExpandButton", 60);
		WorldData world = Manager<GameManager>.Instance.ExteriorWorldData;
		Vector3 player = Manager<GameManager>.Instance.Player.CachedTransform.position;
		(int x, int y) field = Enumerable.Range(-1, 3).SelectMany(x => Enumerable.Range(-1, 3).Select(z => (x: Mathf.RoundToInt(player.x) + x, y: Mathf.RoundToInt(player.z) + z))).Single(t => world.IsFarmGroundAt(t.x, t.y));
		Assert.DoesNotContain("TextBar/Text", Program.Screen("UI Root/InGameMenu"));

		TalkToMoose("ContinueButton", "ContinueButton");
		Assert.Contains("Description \"Plough a field with the hoe and sow a seed box on it.\"", OpenQuest());
		Click("UI Root/InGameMenu/Anchor_TopLeft/InventoryButton/QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton", 60);
		Vector3 point = Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(field.x, GridData.GetHeight(field.x, field.y, 0), field.y));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(120);
		Click("UI Root/FloaterObjects/Anchor_Center/TOMATO_SEEDBOX", 300);
		Assert.Contains("world Plant TOMATO_CROP tile " + field.x + " " + field.y, Program.Screen("UI Root"));

		TalkToMoose("ContinueButton", "ContinueButton");
		Engine.RunFrames(900);
		string screen = Program.Screen("UI Root");
		Assert.Contains("LevelUpPopup/PopupPanel/Content/Level \"2\"", screen);
		Assert.Contains("Gems/Count \"10\"", screen);
		Assert.Equal(100, Manager<LevelManager>.Instance.XP);
		Assert.Contains(Manager<GameManager>.Instance.ItemSystem.Equipment.Objects, i => i.ID == "MOVE_TOOL");
	}

	private static string OpenQuest() {
		Click("UI Root/InGameMenu/Anchor_Left/QuestButtonGrid/00_QuestButton", 60);
		string popup = Program.Screen("UI Root/QuestPopup");
		Click("UI Root/QuestPopup/PopupPanel/CloseButton", 60);
		return popup;
	}
}
