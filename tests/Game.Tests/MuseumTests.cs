using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartGameTests;

/// <summary>
/// The museum's keeper from a new game: with a fish caught (put in the inventory as a catch
/// does), the player walks out to the Squirrel, picks the donate option, moves the fish to the
/// selection and donates it; the museum still holds it after a restart.
/// </summary>
[Collection("Engine")]
public class MuseumTests {
	private static GameManager Game { get { return Manager<GameManager>.Instance; } }
	private const string Panel = "DialogMenu/Anchor_Bottom/DialogPanel/";

	private static DialogMenu DialogMenu { get { return (DialogMenu)Manager<MenuManager>.Instance.Get<Menu>("DialogMenu"); } }

	[Fact]
	public void AFishIsDonatedToTheSquirrelAndKeptAfterARestart() {
		PlayerPrefs.FilePath = StartGameTests.TempPrefs();
		StartGameTests.NewGameAfterIntro(PlayerPrefs.FilePath);
		Game.ItemSystem.CreateStoredItem("YELLOW_BOXFISH");
		Func<bool> donated = () => Game.MuseumSystem.Collectables[ItemCollectableData.CollectableTypes.Fish].Collectables["YELLOW_BOXFISH"].Donated;

		// Out by the inside door, where the screen shows it.
		Entity door = Engine.SceneObjects().Where(go => go.activeInHierarchy && go.name.StartsWith("BUILDING_DOOR")).Select(go => go.GetComponent<Entity>()).First(e => e != null);
		Vector3 point = Game.CameraSystem.GameCamera.WorldToScreenPoint(new Vector3(door.transform.position.x, Game.Player.transform.position.y, door.transform.position.z));
		Program.Tap(new Vector2(point.x, point.y));
		Engine.RunFrames(500);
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

		// The fish's badge goes to the selection, then the donation.
		DonatePopup popup = (DonatePopup)Manager<MenuManager>.Instance.Get<Popup>("DonatePopup");
		Assert.True(popup.gameObject.activeInHierarchy);
		ItemBadge badge = popup.FindItemBadge("YELLOW_BOXFISH");
		Program.Click(PathOf(badge.transform));
		Engine.RunFrames(10);
		Assert.False(donated());
		Program.Click("UI Root/DonatePopup/PopupPanel/Content/InformationPanel/DonateButton");
		Engine.RunFrames(10);
		Assert.True(donated());
		Assert.Empty(Game.ItemSystem.Inventory.Objects);
		Program.Click("UI Root/DonatePopup/PopupPanel/CloseButton");
		Engine.RunFrames(10);
		Assert.Equal("The museum is always glad of new finds!", DialogMenu.Dialog.CurrentLine.Text);
		Program.Click(Find(Panel + "ContinueButton").name);
		Engine.RunFrames(60);
		Assert.False(Find("DialogMenu").activeSelf);

		StartGameTests.Restart();
		Assert.True(donated());
	}
}
