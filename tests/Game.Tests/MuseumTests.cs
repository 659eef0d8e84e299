using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>
/// The museum's keeper from a new game: with a fish caught (put in the inventory as a catch
/// does), the player walks out to the Squirrel, picks the donate option, moves the fish to the
/// selection and donates it; the museum still holds it after a restart. The museum building
/// beside him leads into the Museum world, whose display of a kind swaps once its last
/// collectable is donated.
/// </summary>
[Collection("Engine")]
public class MuseumTests {
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }
	private const string Panel = "DialogMenu/Anchor_Bottom/DialogPanel/";

	private static DialogMenu DialogMenu { get { return (DialogMenu)Manager<MenuManager>.Instance.Get<Menu>("DialogMenu"); } }

	/// <summary>
	/// From the house out by its inside door (where the screen shows it) to the Squirrel: he
	/// introduces himself, then his donate option opens the DonatePopup.
	/// </summary>
	private static DonatePopup OpenDonatePopup() {
		TapInsideDoor();
		NPC squirrel = Game.NPCs[NPC.NPCType.Squirrel];
		Assert.Equal(World3D.Worlds.World, squirrel.World3D.World);

		// First he introduces himself, then offers the donation.
		squirrel.Interact(Game.Player.gameObject);
		Engine.RunFrames(400);
		while(Find("DialogMenu").activeSelf) {
			Program.Click(Find(Panel + "ContinueButton").name);
			Engine.RunFrames(10);
		}
		squirrel.Interact(Game.Player.gameObject);
		Engine.RunFrames(100);
		Program.Click(PathOf(Find(Panel + "Answers").GetComponentsInChildren<AnswerButton>().Single(b => Label(b.transform.Find("AnswerText")) == "Donate").transform));
		Engine.RunFrames(10);
		Program.Click(Find(Panel + "ContinueButton").name);
		Engine.RunFrames(30);

		DonatePopup popup = (DonatePopup)Manager<MenuManager>.Instance.Get<Popup>("DonatePopup");
		Assert.True(popup.gameObject.activeInHierarchy);
		return popup;
	}

	/// <summary>The popup closes; the Squirrel's last word ends the talk.</summary>
	private static void CloseDonatePopup() {
		Program.Click("UI Root/DonatePopup/PopupPanel/CloseButton");
		Engine.RunFrames(10);
		Assert.Equal("The museum is always glad of new finds!", DialogMenu.Dialog.CurrentLine.Text);
		Program.Click(Find(Panel + "ContinueButton").name);
		Engine.RunFrames(60);
		Assert.False(Find("DialogMenu").activeSelf);
	}

	/// <summary>Whether the museum's display shows its completed collection (and not the other part).</summary>
	private static bool Complete(string display) {
		Transform t = Engine.SceneObjects().Select(go => go.GetComponent<FurnitureObject>()).Single(f => f != null && f.name == display).transform;
		Assert.Equal((int)World3D.Worlds.Museum, Mathf.FloorToInt(t.position.x / Constants.WORLD_OFFSET_VECTOR.x));
		Assert.NotEqual(t.Find("Complete").gameObject.activeSelf, t.Find("Incomplete").gameObject.activeSelf);
		return t.Find("Complete").gameObject.activeSelf;
	}

	[Fact]
	public void TheOneShellDonatedCompletesItsDisplayInTheMuseumAndAFishDoesNot() {
		PlayerPrefs.FilePath = StartGameTests.TempPrefs();
		StartGameTests.NewGameAfterIntro(PlayerPrefs.FilePath);
		Game.ItemSystem.CreateStoredItem("SHELL_CONCH");
		Game.ItemSystem.CreateStoredItem("YELLOW_BOXFISH");
		Func<bool> donated = () => Game.MuseumSystem.Collectables[ItemCollectableData.CollectableTypes.Fish].Collectables["YELLOW_BOXFISH"].Donated;
		Assert.False(Complete("SHELL_DISPLAY"));

		DonatePopup popup = OpenDonatePopup();
		Program.Click(PathOf(popup.FindItemBadge("SHELL_CONCH").transform));
		Engine.RunFrames(10);
		Program.Click(PathOf(popup.FindItemBadge("YELLOW_BOXFISH").transform));
		Engine.RunFrames(10);
		Assert.False(donated());
		Program.Click("UI Root/DonatePopup/PopupPanel/Content/InformationPanel/DonateButton");
		Engine.RunFrames(10);
		Assert.True(donated());
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Assert.True(Complete("SHELL_DISPLAY"));
		Assert.False(Complete("FISH_DISPLAY"));
		Assert.False(Complete("BUG_DISPLAY"));
		// Each donation counts for its own kind's achievement.
		HandleData.SaveGame();
		string save = PlayerPrefs.GetString(HandleData.SAVE_ID);
		Assert.Contains("DonatedShell", save);
		Assert.Contains("DonatedFish", save);
		Assert.DoesNotContain("DonatedBug", save);
		CloseDonatePopup();

		// In by the museum's door, tapped from beside the Squirrel, then its floater.
		WorldActionsTests.StandAt(36, 36);
		Door door = Game.StructureSystem.Objects.Find(s => s.ID == "MUSEUM").GetComponentsInChildren<Door>().First(d => d.gameObject.activeInHierarchy);
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(door.transform.position.x, Game.Player.transform.position.y, door.transform.position.z));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(300);
		Program.Click("DOOR");
		Engine.RunFrames(400);
		Assert.Equal(World3D.Worlds.Museum, Game.Player.World3D.World);

		StartGameTests.Restart();
		Assert.True(donated());
		Assert.True(Complete("SHELL_DISPLAY"));
		Assert.False(Complete("FISH_DISPLAY"));
	}
}
