using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Moose's Farming quest from a new game through the device's commands only, the game as its own
/// process: the hoe he gives ploughs, the seed box he gives is sown, and the quest pays its reward
/// with a level-up.
/// </summary>
public class FarmingQuestTests {
	private const string QuickEquipment = "click UI Root/InGameMenu/Anchor_BottomRight/EquipmentButton/QuickEquipment/QuickEquipmentPanel/Bar/";
	private const string TalkToMoose = "tap 517.0 387.2\nframes 200\nclick TALK\nframes 60\nclick ContinueButton\nframes 30\nclick ContinueButton\nframes 300\n";

	[Fact]
	public void MoosesHoePloughsHisSeedBoxIsSownAndTheQuestPaysWithALevelUp() {
		string prefs = StartGameTests.TempPrefs();
		string log = StartGameTests.Run(prefs, "frames 300\nclick LoadingBarButton\nframes 900\ntap 833.4 330.1\nframes 600\n"
			// Out of the house, to Moose: his introduction, then his Farming quest taken.
			+ "tap 5.6 218.4\nframes 600\ntap 712.4 282.5\nframes 300\nclick TALK\nframes 60\n" + string.Concat(Enumerable.Repeat("click ContinueButton\nframes 20\n", 6))
			+ "click TALK\nframes 60\nclick AnswerButton3\nframes 30\nclick ContinueButton\nframes 30\nclick AnswerButton1\nframes 30\nclick ContinueButton\nframes 300\n"
			// The hoe from the quick equipment ploughs the grass in front.
			+ QuickEquipment + "ExpandButton\nframes 60\n" + QuickEquipment + "Items/ItemsPanel/Grid/00_QuickEquipmentButton\nframes 200\n" + QuickEquipment + "ExpandButton\nframes 60\n"
			+ TalkToMoose + "click UI Root/InGameMenu/Anchor_Left/QuestButtonGrid/00_QuestButton\nframes 60\nscreen UI Root/QuestPopup\nclick UI Root/QuestPopup/PopupPanel/CloseButton\nframes 60\n"
			// The seed box from the quick inventory on the field.
			+ "click UI Root/InGameMenu/Anchor_TopLeft/InventoryButton/QuickInventory/QuickInventoryPanel/BarOffset/Bar/ExpandButton\nframes 60\ntap 555 415\nframes 120\n"
			+ "click UI Root/FloaterObjects/Anchor_Center/TOMATO_SEEDBOX\nframes 300\n" + TalkToMoose + "frames 900\nscreen\nquit\n");

		Assert.Contains("CheckConditions Action, Ploughing", log);
		Assert.Contains("QuestPopup/PopupPanel/Content/Description \"Plough a field with the hoe and sow a seed box on it.\"", log);
		Assert.Contains("QuestPopup/PopupPanel/Content/Objectives/00_ObjectiveBadge/TypeAmount \"Sow  0/1\"", log);
		string end = log.Substring(log.LastIndexOf("ui UI Root/BaseObjectMenu/Anchor_TopRight/CreditsButton [click]"));
		Assert.Contains("world Plant TOMATO_CROP", end);
		Assert.Contains("LevelUpPopup/PopupPanel/Content/Level \"2\"", end);
		Assert.Contains("Gems/Count \"10\"", end);
		Assert.DoesNotContain("TextBar/Text", end);
		Assert.Equal("Farming", QuestTests.Save(prefs).GetProperty("QuestManager").GetProperty("QuestTrees")[0].GetProperty("Complete")[0].GetString());
	}
}
