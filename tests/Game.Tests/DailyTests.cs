/*
 * Plays whole sessions as separate runs over one prefs file, and between runs rewrites the save
 * JSON inside that file to move its dates back, so each run takes place on a later day. The first
 * test checks three challenges, the daily reward on the next day, the sequence counted on and its
 * reset after a missed day. The second completes a challenge in process and redeems the small
 * reward.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily rewards and challenges. The next day is reached as the issue allows: the save's load
/// date, last reward date and challenge end date are set back a day.
/// </summary>
[Collection("Engine")]
public class DailyTests {
	/// <summary>
	/// Command scripts of frame waits and clicks by object path; the slot-1 script picks the first
	/// save file before the loading bar.
	/// </summary>
	private const string NewGameToIsland = "frames 300\nclick LoadingBarButton\nframes 900\n";
	private const string Slot1ToIsland = "frames 300\nclick UI Root/SaveGamePopup/PopupPanel/Content/SaveFile1/SaveFileButton\nframes 300\nclick LoadingBarButton\nframes 900\n";

	[Fact]
	public void OnTheNextDayTheDailyRewardIsGivenAndANewSetOfChallengesStarts() {
		string prefs = StartGameTests.TempPrefs();
		StartGameTests.Run(prefs, NewGameToIsland + "tap 833.4 330.1\nframes 600\nquit\n");
		JsonElement first = QuestTests.Save(prefs).GetProperty("DailyChallengeManager");
		// Static and dynamic challenges together number three.
		Assert.Equal(3, first.GetProperty("StaticDailyChallenges").GetArrayLength() + first.GetProperty("DynamicDailyChallenges").GetArrayLength());

		MoveSave(prefs, 1);
		string log = StartGameTests.Run(prefs, Slot1ToIsland + "click CloseButton\nframes 60\nquit\n");
		// The host logs this line when a click finds nothing, so its absence shows a close button
		// was active on the second day.
		Assert.DoesNotContain("Host: no active object CloseButton", log);
		JsonElement next = QuestTests.Save(prefs);
		Assert.Single(next.GetProperty("DailyRewardManager").GetProperty("Calendar").EnumerateArray());
		Assert.True(DateTime.Parse(next.GetProperty("DailyChallengeManager").GetProperty("EndDate").GetString()) > DateTime.Now);

		// Playing the next day again counts on; a missed day starts the sequence over.
		MoveSave(prefs, 1);
		StartGameTests.Run(prefs, Slot1ToIsland + "click CloseButton\nframes 60\nquit\n");
		// One more day forward counts the sequence on to 1.
		Assert.Equal(1, QuestTests.Save(prefs).GetProperty("DailyRewardManager").GetProperty("SequencedDays").GetInt32());
		// Two days back is a missed day: the sequence returns to 0 and the calendar holds one
		// entry.
		MoveSave(prefs, 2);
		StartGameTests.Run(prefs, Slot1ToIsland + "click CloseButton\nframes 60\nquit\n");
		JsonElement missed = QuestTests.Save(prefs).GetProperty("DailyRewardManager");
		Assert.Equal(0, missed.GetProperty("SequencedDays").GetInt32());
		Assert.Single(missed.GetProperty("Calendar").EnumerateArray());
	}

	[Fact]
	public void ACompletedChallengePaysItsSmallRewardWhileTheBigRewardWaitsForEnoughPoints() {
		StartGameTests.NewGameAfterIntro(null);
		DailyChallengeManager manager = Manager<DailyChallengeManager>.Instance;
		DailyChallenge challenge = manager.ActiveDailyChallenges.Find(c => c.IsUnlocked);
		Assert.NotNull(challenge);

		// What the game reports when the player does the challenge's thing.
		manager.UpdateObjectives(challenge.DailyChallengeObjective.ObjectiveType, DailyChallengeObjective.UpdateTypes.Add, challenge.DailyChallengeObjective.RequiredAmount);
		Assert.True(challenge.IsCompleted);
		// Completion adds the challenge's points, and at this score only the small reward is
		// redeemable.
		Assert.Equal(challenge.PointsReward, manager.TodaysPoints);

		DailyChallengeReward small = manager.DailyChallengeRewards.First(r => r.RewardType == DailyChallengeReward.RewardTypes.Small);
		DailyChallengeReward big = manager.DailyChallengeRewards.First(r => r.RewardType == DailyChallengeReward.RewardTypes.Big);
		Assert.True(small.IsRedeemable);
		Assert.False(big.IsRedeemable);

		int gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		small.Redeem();
		// Redeeming pays gems, and the same reward cannot be redeemed twice.
		Assert.True(Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount > gems);
		Assert.False(small.IsRedeemable);
	}

	/// <summary>Sets the save's dates back by days, as if the game was last played then.</summary>
	private static void MoveSave(string prefs, int days) {
		JsonNode file = JsonNode.Parse(File.ReadAllText(prefs));
		// The save is a JSON string under HandleData.SAVE_ID in the file's "strings" map, so it is
		// parsed twice and written back into the same nesting.
		JsonNode save = JsonNode.Parse(file["strings"][HandleData.SAVE_ID].GetValue<string>());
		save["LoadDate"] = Back(save["LoadDate"], days);
		save["DailyRewardManager"]["LastRewardDate"] = Back(save["DailyRewardManager"]["LastRewardDate"], days);
		save["DailyChallengeManager"]["EndDate"] = Back(save["DailyChallengeManager"]["EndDate"], days);
		file["strings"][HandleData.SAVE_ID] = save.ToJsonString();
		File.WriteAllText(prefs, file.ToJsonString());
	}

	private static string Back(JsonNode date, int days) {
		// Parse and ToString both use the running culture, so the date is written back in the form
		// it is read.
		return DateTime.Parse(date.GetValue<string>()).AddDays(-days).ToString();
	}
}
