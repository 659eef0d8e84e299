using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DeviceTests {
	[Fact]
	public void TheHouseDoorTakesThePlayerOutOnItsTriggerAndItsFloaterBringsThePlayerBackIn() {
		PlayerPrefs.FilePath = null;
		Scene.Load();
		Engine.RunFrames(300);
		Program.Click("LoadingBarButton");
		Engine.RunFrames(900);
		Program.Tap(new Vector2(833.4f, 330.1f));
		Engine.RunFrames(600);
		Player player = Manager<GameManager>.Instance.Player;

		Program.Tap(TapPoint(Program.Screen("UI Root"), "BUILDING_DOOR"));
		Engine.RunFrames(600);
		Assert.Equal(World3D.Worlds.World, player.World3D.World);

		Program.Click("DOOR");
		Engine.RunFrames(600);
		Assert.Equal(World3D.Worlds.Playerhouse, player.World3D.World);
	}

	private static Vector2 TapPoint(string screen, string name) {
		string[] words = screen.Split('\n').First(l => l.Contains(name)).Trim().Split(' ');
		int tap = System.Array.IndexOf(words, "tap");
		return new Vector2(float.Parse(words[tap + 1], CultureInfo.InvariantCulture), float.Parse(words[tap + 2], CultureInfo.InvariantCulture));
	}
}
