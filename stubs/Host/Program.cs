// The start: loads the scene stand-in, then runs frames and reads the touch-screen stand-in's commands from
// standard input: "click NAME", "tap X Y", "drag X1 Y1 X2 Y2 [FRAMES]", "type PATH TEXT", "key NAME [FRAMES]",
// "screen [PATH]", "frames N", "wait SECONDS", "quit". An argument names the PlayerPrefs file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		PlayerPrefs.FilePath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs.json");
		// SEED (a number) makes a run repeat the same island and the same chances.
		string seed = Environment.GetEnvironmentVariable("SEED");
		UnityEngine.Random.InitState(seed != null ? int.Parse(seed) : Environment.TickCount);
		UseGameServer(Environment.GetEnvironmentVariable("GAME_SERVER"));
		Scene.Load();
		Engine.RunFrames(1);
		string line;
		while(!Engine.QuitRequested && (line = System.Console.ReadLine()) != null) {
			Run(line.Trim().Split(' ', 2));
		}
		if(!Engine.QuitRequested) {
			Engine.Quit();
		}
	}

	private static void Run(string[] command) {
		switch(command[0]) {
			case "frames":
				Engine.RunFrames(int.Parse(command[1]));
				break;
			case "click":
				Click(command[1]);
				break;
			case "tap":
				float[] xy = Numbers(command[1]);
				Tap(new Vector2(xy[0], xy[1]));
				break;
			case "drag":
				float[] points = Numbers(string.Join(" ", command[1].Split(' ').Take(5)));
				string[] words = command[1].Split(' ');
				Drag(new Vector2(points[0], points[1]), new Vector2(points[2], points[3]), points.Length > 4 ? (int)points[4] : 30, words.Length > 5 ? string.Join(" ", words.Skip(5)) : null);
				break;
			case "type":
				Type(command[1]);
				break;
			case "key":
				string[] key = command[1].Split(' ');
				Key((KeyCode)Enum.Parse(typeof(KeyCode), key[0]), key.Length > 1 ? int.Parse(key[1]) : 1);
				break;
			case "screen":
				System.Console.Write(Screen(command.Length > 1 ? command[1] : "UI Root"));
				break;
			case "wait":
				Wait(float.Parse(command[1], CultureInfo.InvariantCulture));
				break;
			case "quit":
				Engine.Quit();
				break;
			default:
				System.Console.WriteLine("Host: unknown command " + command[0]);
				break;
		}
	}

	/// <summary>A touch at the screen point: it begins in one frame and ends in the next.</summary>
	public static void Tap(Vector2 point) {
		UICamera.lastTouchPosition = point;
		Input.mousePosition = point;
		Input.touches = new[] { new Touch { position = point, phase = TouchPhase.Began } };
		Engine.RunFrames(1);
		Input.touches = new[] { new Touch { position = point, phase = TouchPhase.Ended } };
		Input.ReleaseMouseButton(0);
		Engine.RunFrames(1);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// A touch that moves from one point to the other over the frames, then ends. NGUI's camera follows the touch;
	/// the UI object named, where one is (no UI is drawn to find it under the touch), is pressed and let go.
	/// </summary>
	public static void Drag(Vector2 from, Vector2 to, int frames, string pressed = null) {
		GameObject target = pressed == null ? null : GameObject.Find(pressed);
		UICamera.lastTouchPosition = from;
		if(target != null) {
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		Input.mousePosition = from;
		Input.touches = new[] { new Touch { position = from, phase = TouchPhase.Began } };
		Engine.RunFrames(1);
		Vector2 last = from;
		for(int i = 1; i <= frames; i++) {
			float f = (float)i / frames;
			Vector2 point = new Vector2(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f);
			Input.mousePosition = point;
			Input.touches = new[] { new Touch { position = point, deltaPosition = point - last, phase = TouchPhase.Moved } };
			UICamera.lastTouchPosition = point;
			last = point;
			Engine.RunFrames(1);
		}
		Input.touches = new[] { new Touch { position = to, phase = TouchPhase.Ended } };
		Input.ReleaseMouseButton(0);
		if(target != null) {
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		Engine.RunFrames(1);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// The on-screen keyboard: "PATH TEXT" (a path may hold spaces, as "UI Root" does) puts the text into the
	/// UIInput at the path, then its submit where one listens.
	/// </summary>
	public static void Type(string pathAndText) {
		UIInput input = null;
		int split = 0;
		for(int i = 1; i <= pathAndText.Length && input == null; i++) {
			if(i == pathAndText.Length || pathAndText[i] == ' ') {
				GameObject candidate = GameObject.Find(pathAndText.Substring(0, i));
				input = candidate == null ? null : candidate.GetComponent<UIInput>();
				split = i;
			}
		}
		if(input == null) {
			System.Console.WriteLine("Host: no active input in " + pathAndText);
			return;
		}
		GameObject target = input.gameObject;
		input.value = split < pathAndText.Length ? pathAndText.Substring(split + 1) : string.Empty;
		target.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrames(1);
	}

	/// <summary>A key held for the frames, then let go in the next.</summary>
	public static void Key(KeyCode key, int frames) {
		Input.PressKey(key);
		Engine.RunFrames(frames);
		Input.ReleaseKey(key);
		Engine.RunFrames(1);
	}

	/// <summary>Frames at real time, 60 a second, so that answers from the network arrive between them.</summary>
	public static void Wait(float seconds) {
		for(int i = 0; i < Mathf.RoundToInt(seconds / Time.Step) && !Engine.QuitRequested; i++) {
			Engine.Frame();
			Thread.Sleep((int)(Time.Step * 1000f));
		}
	}

	/// <summary>
	/// What the screen shows, as text (the renderer's stand-in): the active UI objects under the path that show a
	/// text, take a click, take typed text or fill a bar (a slider's value), then the player's world and the entities, insects,
	/// fish and display pieces in the game camera's view with their tile and the point to tap (a display piece with the parts
	/// it shows).
	/// </summary>
	public static string Screen(string path) {
		System.Text.StringBuilder screen = new System.Text.StringBuilder();
		GameObject root = GameObject.Find(path);
		foreach(Transform t in root == null ? new Transform[0] : root.GetComponentsInChildren<Transform>()) {
			UILabel label = t.GetComponent<UILabel>();
			bool clickable = t.gameObject.GetComponents<MonoBehaviour>().Any(c => Receives(c.GetType()));
			UIInput input = t.GetComponent<UIInput>();
			UISlider slider = t.GetComponent<UISlider>();
			if(clickable || input != null || slider != null || (label != null && label.enabled && label.text.Length > 0)) {
				screen.AppendLine("ui " + PathOf(t) + (label != null ? " \"" + label.text.Replace("\n", "\\n") + "\"" : string.Empty) + (clickable ? " [click]" : string.Empty)
					+ (input != null ? " [input \"" + input.value + "\"]" : string.Empty) + (slider != null ? string.Format(CultureInfo.InvariantCulture, " [bar {0:0.00}]", slider.value) : string.Empty));
			}
		}
		Camera camera = Manager<GameManager>.Instance.CameraSystem == null ? null : Manager<GameManager>.Instance.CameraSystem.GameCamera;
		Player player = Manager<GameManager>.Instance.Player;
		if(player != null && player.World3D != null && path == "UI Root") {
			screen.AppendLine("world " + player.World3D.World);
		}
		foreach(MonoBehaviour entity in camera == null || path != "UI Root" ? Enumerable.Empty<MonoBehaviour>() : Engine.SceneObjects().Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(c => c is Entity || c is Insect || c is Fish || c is FurnitureObject)) {
			// A tap lands where its ray meets the plane at the player's height, so the point is taken there.
			Vector3 point = camera.WorldToScreenPoint(new Vector3(entity.transform.position.x, player != null ? player.transform.position.y : 0f, entity.transform.position.z));
			if(point.z > 0f && point.x >= 0f && point.x <= UnityEngine.Screen.width && point.y >= 0f && point.y <= UnityEngine.Screen.height) {
				int layer = Mathf.Max(0, Mathf.FloorToInt(entity.transform.position.x / Constants.WORLD_OFFSET_VECTOR.x));
				screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "world {0} {1} tile {2} {3} tap {4:0.0} {5:0.0}", entity is Entity shown ? shown.Type.ToString() : entity.GetType().Name,
					entity.name + (entity is FurnitureObject ? " shows " + string.Join(",", entity.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)) : string.Empty),
					GridData.SanitizeX(entity.transform.position.x, layer), GridData.SanitizeZ(entity.transform.position.z, layer), point.x, point.y));
			}
		}
		return screen.ToString();
	}

	/// <summary>Whether the class, or one it derives from, takes NGUI's press or click.</summary>
	private static bool Receives(System.Type type) {
		for(; type != null && type != typeof(MonoBehaviour); type = type.BaseType) {
			if(type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null
				|| type.GetMethod("OnPress", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) {
				return true;
			}
		}
		return false;
	}

	private static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	private static float[] Numbers(string text) {
		return text.Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
	}

	/// <summary>What NGUI's event system sends to a tapped UI object: press, release, click.</summary>
	public static void Click(string name) {
		GameObject target = GameObject.Find(name);
		if(target == null) {
			System.Console.WriteLine("Host: no active object " + name);
			return;
		}
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.RunFrames(1);
	}

	/// <summary>
	/// GAME_SERVER (e.g. http://127.0.0.1:8080, the game server stand-in): the code's fixed host is sent there and
	/// the build's persistent connection is on. Unset, the offline start stays as built.
	/// </summary>
	public static void UseGameServer(string server) {
		if(!string.IsNullOrEmpty(server)) {
			WWW.Server = server;
			typeof(BuildProfile).GetField("persistantConnection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(BuildProfile.Instance, true);
		}
	}
}
