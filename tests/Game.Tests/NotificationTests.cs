/*
 * Raises a new game's level, then accepts the notification prompt that follows and checks that the
 * flag asking for it is cleared and that the saved game lists a notification.
 */
using System.Text.Json;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NotificationTests {
	[Fact]
	public void TheFirstNotificationIsAskedForAndOnceAcceptedIsScheduledAndSaved() {
		StartGameTests.NewGameAfterIntro();
		// Two levels' worth of XP, then the level up popup is closed.
		Manager<LevelManager>.Instance.AddXP(400, false);
		Engine.RunFrames(60);
		Manager<MenuManager>.Instance.Popups.Current.Close();

		Manager<LevelManager>.Instance.AddXP(10);
		Engine.RunFrames(60);
		Popup accept = Manager<MenuManager>.Instance.Get<Popup>("NotificationAcceptPopup");
		// Current must be the accept popup itself, so the earlier level up popup has to be closed
		// first.
		Assert.Same(accept, Manager<MenuManager>.Instance.Popups.Current);

		Program.Click("UI Root/NotificationAcceptPopup/PopupPanel/Content/AcceptButton");
		Assert.False(accept.Enabled);
		Assert.False(Manager<NotificationManager>.Instance.firstNotification);
		// Writes the save into PlayerPrefs under SAVE_ID, where the next lines read it back as
		// JSON.
		HandleData.SaveGame();
		// A level up notification (type 0) is kept for rescheduling.
		JsonElement saved = JsonDocument.Parse(PlayerPrefs.GetString(HandleData.SAVE_ID)).RootElement;
		Assert.Equal(0, saved.GetProperty("NotificationManager").GetProperty("Notifications")[0].GetProperty("Type").GetInt32());
	}
}
