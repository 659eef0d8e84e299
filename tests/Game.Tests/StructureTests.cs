using UnityEngine;
using Xunit;

/// <summary>
/// Building and upgrading the silo from a new game: its READ floater opens the BuildPopup, the
/// build is paid in gems and finishes after its time once the player comes near; the built silo
/// opens its ResourcePopup, whose button upgrades it; each stage holds more stacks.
/// </summary>
[Collection("Engine")]
public class StructureTests {
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }

	private static void Finish(Structure silo) {
		TimeEvent upgrade = (TimeEvent)silo.GameEvent;
		upgrade.Enhance(upgrade.TimeLeft, false);
		Engine.RunFrames(600);
	}

	[Fact]
	public void TheSiloIsBuiltAndUpgradedAfterItsTime() {
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Structure silo = Game.StructureSystem.Objects.Find(s => s.ID == "SILO");
		// Out of the house's door and up to the silo, as the player taps.
		Program.Tap(new Vector2(5.6f, 218.4f));
		Engine.RunFrames(900);
		Program.Tap(new Vector2(879.0f, 241.6f));
		Engine.RunFrames(900);

		Program.Click("UI Root/FloaterObjects/Anchor_Center/READ");
		Engine.RunFrames(60);
		Assert.True(GameObject.Find("UI Root/BuildPopup").activeInHierarchy);
		// Without gems the build is refused.
		Program.Click("UI Root/BuildPopup/PopupPanel/Content/BuildButton");
		Engine.RunFrames(60);
		Assert.True(silo.FirstStage);
		Assert.Null(silo.GameEvent);

		Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Gems, 10);
		Program.Click("UI Root/BuildPopup/PopupPanel/Content/BuildButton");
		Engine.RunFrames(60);
		Assert.Equal(1, silo.StageIndex);
		Assert.IsType<TimeEventUpgrade>(silo.GameEvent);
		Assert.Equal(5, Manager<DataManager>.Instance.PlayerData.Currency.Get(Currency.Types.Gems).Amount);
		int xp = Manager<LevelManager>.Instance.XP;
		Finish(silo);
		Assert.Null(silo.GameEvent);
		Assert.Equal(xp + 1, Manager<LevelManager>.Instance.XP);
		Assert.Equal(40, Game.ItemSystem.Silo.MaxStacks);

		Program.Click("UI Root/FloaterObjects/Anchor_Center/READ");
		Engine.RunFrames(60);
		Program.Click("UI Root/ResourcePopup/PopupPanel/Content/UpgradeButton");
		Engine.RunFrames(60);
		Program.Click("UI Root/BuildPopup/PopupPanel/Content/BuildButton");
		Engine.RunFrames(60);
		Assert.Equal(2, silo.StageIndex);
		// A start while the upgrade runs keeps the built stage's room: a harvest past 40 is refused.
		StartGameTests.Restart();
		silo = Game.StructureSystem.Objects.Find(s => s.ID == "SILO");
		Game.ItemSystem.CreateStoredItem("TOMATO", 39);
		Assert.True(Game.ItemSystem.Silo.ReachedMax("TOMATO", 3));
		WorldActionsTests.StandAt(38, 44);
		Finish(silo);
		Assert.Null(silo.GameEvent);
		Assert.True(silo.LastStage);
		Assert.Equal(60, Game.ItemSystem.Silo.MaxStacks);
	}
}
