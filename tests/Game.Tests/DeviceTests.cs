/*
 * Taps the house door at the screen point the UI dump gives for it and checks the player is
 * outside, then clicks the DOOR floater and checks the player is back in the house.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DeviceTests {
	[Fact]
	public void TheHouseDoorTakesThePlayerOutOnItsTriggerAndItsFloaterBringsThePlayerBackIn() {
		StartGameTests.NewGameAfterIntro();
		Player player = Manager<GameManager>.Instance.Player;

		Program.Tap(TapPoint(Program.Screen("UI Root"), "BUILDING_DOOR"));
		Engine.RunFrames(600);
		Assert.Equal(World3D.Worlds.World, player.World3D.World);

		Program.Click("DOOR");
		Engine.RunFrames(600);
		Assert.Equal(World3D.Worlds.Playerhouse, player.World3D.World);
	}

	private static Vector2 TapPoint(string screen, string name) {
		// Takes the first dump line naming the object and reads the two numbers after its "tap"
		// word as x and y, parsed with the invariant culture so a decimal point reads the same
		// anywhere.
		string[] words = screen.Split('\n').First(l => l.Contains(name)).Trim().Split(' ');
		int tap = System.Array.IndexOf(words, "tap");
		return new Vector2(float.Parse(words[tap + 1], CultureInfo.InvariantCulture), float.Parse(words[tap + 2], CultureInfo.InvariantCulture));
	}
}
