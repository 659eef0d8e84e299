// The start: loads the scene stand-in, then runs frames and reads the touch-screen stand-in's commands from
// standard input: "click NAME", "tap X Y", "frames N", "quit". An argument names the PlayerPrefs file.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		PlayerPrefs.FilePath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs.json");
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
				string[] xy = command[1].Split(' ');
				Tap(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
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
		Input.mousePosition = point;
		Input.touches = new[] { new Touch { position = point, phase = TouchPhase.Began } };
		Engine.RunFrames(1);
		Input.touches = new[] { new Touch { position = point, phase = TouchPhase.Ended } };
		Input.ReleaseMouseButton(0);
		Engine.RunFrames(1);
		Input.touches = new Touch[0];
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
			typeof(BuildProfile).GetField("persistantConnection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(BuildProfile.Instance, true);
		}
	}
}
