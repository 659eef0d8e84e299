using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StartGameTests {
	private const string NewGameToIsland = "frames 300\nclick LoadingBarButton\nframes 900\n";
	// The screen point of the intro's target tile, seen through the game camera.
	// With a save in any slot the start first offers the slots: the first one is chosen.
	private const string ChooseSlot1 = "frames 300\nclick UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton\n";
	private const string TapIntroTarget = "tap 833.4 330.1\nframes 600\n";

	[Fact]
	public void ANewGameLoadsToTheIslandWithThePlayerInTheHouseAndBeginsTheIntro() {
		PlayerPrefs.FilePath = null;
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);

		GameManager game = Manager<GameManager>.Instance;
		Assert.Equal(GameManager.GameState.INGAME, game.CurrentGameState);
		Assert.Equal(World3D.Worlds.Playerhouse, game.Player.World3D.World);
		Assert.Same(Manager<MenuManager>.Instance.InGameMenu, Manager<MenuManager>.Instance.Menus.Current);
		Assert.True(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.False(HandleData.HasSaveData);
	}

	[Fact]
	public void AFinishedIntroIsSavedOnQuitAndTheNextStartLoadsTheSameGame() {
		string prefs = TempPrefs();
		string first = Run(prefs, NewGameToIsland + TapIntroTarget + "quit\n");
		Assert.Contains("[TutorialManager] Intro tutorial completed", first);
		JsonElement saved = Save(prefs);

		string second = Run(prefs, ChooseSlot1 + NewGameToIsland + "quit\n");
		Assert.Contains("sessions: 2, first session: False", second);
		Assert.DoesNotContain("Start intro tutorial", second);
		Assert.Contains("[SET MENU]", second);
		// Fish and bugs are not saved: every start makes them again.
		Assert.Contains("[INITIALIZE SEALIFE]", second);
		Assert.Contains("[INITIALIZE BUGS]", second);
		JsonElement resaved = Save(prefs);
		foreach(string part in new[] { "EntitySystem", "PlantSystem", "StructureSystem", "TutorialManager", "QuestManager" }) {
			Assert.Equal(Sorted(saved.GetProperty(part)), Sorted(resaved.GetProperty(part)));
		}
		foreach(string part in new[] { "House", "Currency", "Gender" }) {
			Assert.Equal(Sorted(saved.GetProperty("DataManager").GetProperty("PlayerData").GetProperty(part)), Sorted(resaved.GetProperty("DataManager").GetProperty("PlayerData").GetProperty(part)));
		}
	}

	[Fact]
	public void ABrokenSaveStopsTheLoadingAndIsNotOverwritten() {
		string prefs = TempPrefs();
		File.WriteAllText(prefs, "{\"ints\":{},\"floats\":{},\"strings\":{\"SaveData\":\"not a save\"}}");
		string log = Run(prefs, ChooseSlot1 + NewGameToIsland + "quit\n");
		Assert.Contains("[HANDLE SAVE DATA]", log);
		Assert.DoesNotContain("[INITIALIZE CATALOGUE BADGES]", log);
		Assert.DoesNotContain("[SET MENU]", log);
		Assert.Contains("not a save", File.ReadAllText(prefs));
	}

	/// <summary>A new game to the end of its intro (a tap on the intro's target), with its save in the file given (none: kept in memory).</summary>
	internal static void NewGameAfterIntro(string prefs = null) {
		PlayerPrefs.FilePath = prefs;
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		Program.Tap(new Vector2(833.4f, 330.1f));
		Engine.RunFrames(600);
	}

	/// <summary>The house's inside door, tapped where the screen shows it: the player walks onto it and out.</summary>
	internal static void TapInsideDoor() {
		GameManager game = Manager<GameManager>.Instance;
		Entity door = Engine.SceneObjects().Where(go => go.activeInHierarchy && go.name.StartsWith("BUILDING_DOOR") && go.transform.parent == game.Player.World3D.ObjectHolder).Select(go => go.GetComponent<Entity>()).First(e => e != null);
		Vector3 point = game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(door.transform.position.x, game.Player.transform.position.y, door.transform.position.z));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(500);
	}

	/// <summary>A click on the UI object at the path, and what the game printed meanwhile.</summary>
	internal static string ClickAndLog(string path) {
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try {
			Program.Click(path);
		} finally {
			System.Console.SetOut(console);
		}
		return log.ToString();
	}

	/// <summary>The UI object at the path under UI Root, active or not.</summary>
	internal static GameObject Find(string path) {
		return GameObject.Find("UI Root").transform.Find(path).gameObject;
	}

	internal static string Label(string path) {
		return Label(GameObject.Find("UI Root").transform.Find(path));
	}

	internal static string Label(Transform transform) {
		return transform.GetComponent<UILabel>().text;
	}

	/// <summary>What NGUI sends to a tapped object, as the Host's click does.</summary>
	internal static void Click(GameObject target) {
		Assert.True(target.activeInHierarchy);
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrames(5);
	}

	internal static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	internal static string TempPrefs() {
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	}

	/// <summary>The saved value as text with its keys in order, as tables keep no order.</summary>
	private static string Sorted(JsonElement value) {
		switch(value.ValueKind) {
			case JsonValueKind.Object:
				return "{" + string.Join(",", value.EnumerateObject().OrderBy(p => p.Name, StringComparer.Ordinal).Select(p => p.Name + ":" + Sorted(p.Value))) + "}";
			case JsonValueKind.Array:
				return "[" + string.Join(",", value.EnumerateArray().Select(Sorted)) + "]";
			default:
				return value.GetRawText();
		}
	}

	private static JsonElement Save(string prefs) {
		string record = JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("strings").GetProperty(HandleData.SAVE_ID).GetString();
		return JsonDocument.Parse(record).RootElement.Clone();
	}

	/// <summary>
	/// In the test's own process: the game quits (and saves), starts again and loads the first slot;
	/// the Facebook send-gifts popup that a later start opens first is closed.
	/// </summary>
	internal static void Restart() {
		Engine.Quit();
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton");
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		Program.Click("UI Root/FacebookSendGiftsPopup/PopupPanel/CloseButton");
		Engine.RunFrames(120);
	}

	/// <summary>Starts the game as its own process, as a player does, and returns what it printed.</summary>
	internal static string Run(string prefs, string commands) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		start.ArgumentList.Add(prefs);
		start.Environment["SEED"] = "1";
		using Process process = Process.Start(start);
		process.StandardInput.Write(commands);
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}
}
