using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Talking to Moose and his first quest, in the game's own loop. The player is put beside Moose;
/// the world actions call what the tools call.
/// </summary>
[Collection("Engine")]
public class QuestTests {
	private static DialogMenu DialogMenu { get { return (DialogMenu)Manager<MenuManager>.Instance.Get<Menu>("DialogMenu"); } }

	/// <summary>Taps the NPC, then goes through the dialog: a tap on each line, the given answer buttons for options and questions. Returns the lines said.</summary>
	private static string Talk(NPC npc, params int[] answers) {
		GameManager game = Manager<GameManager>.Instance;
		game.Player.World3D = npc.World3D;
		game.Player.CachedTransform.position = npc.CachedTransform.position + new Vector3(1, 0, 0);
		game.CameraSystem.GameCameraFollow.SnapCameraFollow(false);
		npc.Interact(game.Player.gameObject);
		// A held tool is put away first.
		for(int i = 0; i < 30 && !DialogMenu.Enabled; i++) {
			Engine.RunFrames(10);
		}
		Engine.RunFrames(10);
		string lines = string.Empty;
		int answer = 0;
		for(int i = 0; i < 20 && DialogMenu.Enabled; i++) {
			if(DialogMenu.Dialog.CurrentLine == null && answer >= answers.Length) {
				break;
			}
			if(DialogMenu.Dialog.CurrentLine == null || DialogMenu.Dialog.IsQuestion) {
				Program.Click("AnswerButton" + answers[answer++]);
			} else {
				lines += DialogMenu.Dialog.CurrentLine.Text + "\n";
				Program.Click("ContinueButton");
			}
			Engine.RunFrames(10);
		}
		Engine.RunFrames(120);
		return lines;
	}

	[Fact]
	public void MooseIntroducesHimselfOnceThenFarmingChoresAndCatchingPayTheirRewardsAndTheDailyQuestFollows() {
		// The sea's fish are drawn from the engine's random numbers: the same draw whichever tests ran before.
		UnityEngine.Random.InitState(0);
		string prefs = StartGameTests.TempPrefs();
		StartGameTests.NewGameAfterIntro(prefs);
		GameManager game = Manager<GameManager>.Instance;
		QuestTree tree = Manager<QuestManager>.Instance.QuestTrees.Find(t => t.QuestGiver == NPC.NPCType.Moose);
		NPC moose = game.GetNPC(NPC.NPCType.Moose);

		Assert.Contains("I'm Moose", Talk(moose));
		Assert.Contains("FIRST_FRIEND", SaveText(prefs));

		// Options: chit chat, never mind, quest; the quest's question: start.
		Assert.Contains("Here is a hoe", Talk(moose, 3, 1));
		Assert.Equal("Farming", tree.ActiveQuest.DialogID);
		Assert.Contains(game.ItemSystem.Equipment.Objects, i => i.ID == "HOE");

		// The step is not done: Moose asks again and the seeds of the next step are not handed out.
		Assert.Contains("plough a tile", Talk(moose, 3));
		Assert.Equal(0, tree.ActiveQuest.CurrentPart);
		Assert.DoesNotContain(game.ItemSystem.Inventory.Objects, i => i.ID == "TOMATO_SEEDBOX");

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Plough, Objective.UpdateTypes.Add);
		Assert.Contains("Here are tomato seeds", Talk(moose, 3));
		Assert.Equal(1, tree.ActiveQuest.CurrentPart);
		Assert.Contains(game.ItemSystem.Equipment.Objects, i => i.ID == "WATERING_CAN");

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Farm, Objective.UpdateTypes.Add, game.ItemSystem.Inventory.Objects.Find(i => i.ID == "TOMATO_SEEDBOX"));
		Assert.Contains("a real farmer", Talk(moose, 3));
		Engine.RunFrames(1200);
		Assert.Null(tree.ActiveQuest);
		Assert.Contains(game.ItemSystem.Equipment.Objects, i => i.ID == "MOVE_TOOL");
		Assert.Equal(100, Manager<LevelManager>.Instance.XP);
		Assert.Equal(2, Manager<LevelManager>.Instance.Level);
		Assert.True(Manager<MenuManager>.Instance.Get<Popup>("LevelUpPopup").Enabled);
		Assert.Equal("Chores", Manager<QuestManager>.Instance.GetOfferedQuest(tree).DialogID);

		// After a restart (the game as its own process) Moose still knows the player and the quest
		// stays done: the save written from the loaded game holds them again.
		PlayerPrefs.Save();
		string log = StartGameTests.Run(prefs, "frames 300\nclick UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton\nframes 300\nclick LoadingBarButton\nframes 900\nquit\n");
		Assert.Contains("level: 2, XP: 100", log);
		JsonElement resaved = Save(prefs);
		Assert.True(resaved.GetProperty("NPCs").EnumerateArray().Single(n => n.GetProperty("Type").GetInt32() == (int)NPC.NPCType.Moose).GetProperty("DialogData").GetProperty("Introduced").GetBoolean());
		Assert.Equal("Farming", resaved.GetProperty("QuestManager").GetProperty("QuestTrees")[0].GetProperty("Complete")[0].GetString());

		// Chores: a tree cut and a rock broken, then the peach he hands out is delivered (the
		// DELIVERY option, "Here you go!"), and the next talk pays the rod and the net.
		Program.Click("UI Root/LevelUpPopup/PopupPanel/CloseButton");
		Engine.RunFrames(60);
		Assert.Contains("Here are an axe", Talk(moose, 3, 1));
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Cut, Objective.UpdateTypes.Add, game.PlantSystem.Objects.Find(p => p.ID == "APPLE_TREE"));
		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Destroy, Objective.UpdateTypes.Add, game.EntitySystem.Objects.Find(e => e.ID == "ROCK"));
		Assert.Contains("take this peach", Talk(moose, 3));
		Assert.Contains(game.ItemSystem.Inventory.Objects, i => i.ID == "PEACH");
		Assert.Contains("ripest one", Talk(moose, 3, 1));
		Assert.DoesNotContain(game.ItemSystem.Inventory.Objects, i => i.ID == "PEACH");
		Assert.Contains("a fishing rod and a bug net", Talk(moose, 3));
		Engine.RunFrames(600);
		Assert.Contains(game.ItemSystem.Equipment.Objects, i => i.ID == "FISHING_ROD");
		Assert.Contains(game.ItemSystem.Equipment.Objects, i => i.ID == "BUG_NET");
		Assert.True(tree.Quests.Find(q => q.DialogID == "Chores").Complete);

		// Catching: a fish caught with the rod and a bug with the net, then its reward.
		Program.Click("UI Root/LevelUpPopup/PopupPanel/CloseButton");
		Program.Click("UI Root/StarterPackPopup/PopupPanel/CloseButton");
		Engine.RunFrames(60);
		Assert.Contains("Good luck", Talk(moose, 3, 1));
		Assert.Equal("Catching", tree.ActiveQuest.DialogID);
		// An old tire (junk) does not count: the rod is cast again until a fish is caught.
		for(int i = 0; i < 5 && !tree.ActiveQuest.CurrentObjectives.Exists(o => o.ObjectiveID == "CatchingFish" && o.Complete); i++) {
			FishingTests.CatchAFish();
		}
		FishingTests.CatchABug();
		int gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		Assert.Contains("A true islander", Talk(moose, 3));
		Engine.RunFrames(600);
		Assert.True(tree.Quests.Find(q => q.DialogID == "Catching").Complete);
		Assert.Equal(gems + 20, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);

		// After the written quests, the day's dynamic quest: ploughing, paid within its ranges.
		Program.Click("UI Root/LevelUpPopup/PopupPanel/CloseButton");
		Engine.RunFrames(60);
		Assert.Contains("small job", Talk(moose, 3, 1));
		Quest daily = tree.ActiveQuest;
		Assert.Equal("Daily", daily.DialogID);
		for(int i = 0; i < 6 && !daily.CurrentObjectives.TrueForAll(o => o.Complete); i++) {
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Plough, Objective.UpdateTypes.Add);
		}
		gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		Assert.Contains("Wonderful work", Talk(moose, 3));
		Engine.RunFrames(600);
		Assert.True(daily.Complete);
		Assert.InRange(Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount - gems, 5, 20);
		Assert.Null(Manager<QuestManager>.Instance.GetOfferedQuest(tree));
	}

	[Fact]
	public void SamAsksForAReviewInTheThirdSessionAndAnAnswerEndsTheTalkSoThePlayerWalksOn() {
		StartGameTests.NewGameAfterIntro(StartGameTests.TempPrefs());
		Assert.Contains("I'm Sam", Talk(Manager<GameManager>.Instance.GetNPC(NPC.NPCType.Squirrel)));
		for(int session = 2; session <= 3; session++) {
			StartGameTests.Restart();
		}
		Assert.Equal(3, HandleData.NumberOfSessions);

		// The review question, answered "Maybe later": the talk ends and is not asked again this session.
		Program.Click("UI Root/StarterPackPopup/PopupPanel/CloseButton");
		GameManager game = Manager<GameManager>.Instance;
		WorldActionsTests.StandAt(38, 37);
		Assert.Contains("No problem", Talk(game.GetNPC(NPC.NPCType.Squirrel), 2));
		Assert.False(DialogMenu.Enabled);
		Assert.Equal(1, Manager<DataManager>.Instance.ReviewAttempts);
		Assert.Equal(3, Manager<DataManager>.Instance.LastReviewIndex);
		Assert.False(Manager<DataManager>.Instance.CanReview);

		Vector3 from = game.Player.CachedTransform.position;
		Vector3 point = game.CameraSystem.GameCamera.WorldToScreenPoint(from + new Vector3(6f, 0f, 0f));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(300);
		Assert.True(Vector3.Distance(from, game.Player.CachedTransform.position) > 4f);
	}

	private static string SaveText(string prefs) {
		PlayerPrefs.Save();
		return Save(prefs).GetRawText();
	}

	internal static JsonElement Save(string prefs) {
		string record = JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("strings").GetProperty(HandleData.SAVE_ID).GetString();
		return JsonDocument.Parse(record).RootElement.Clone();
	}
}
