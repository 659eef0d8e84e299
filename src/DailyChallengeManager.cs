/*
 * Runs the daily challenge cycle. A coroutine polls every half second, recomputing the seconds
 * left until the current challenge batch ends and until midnight, and rerolls the batch once its
 * end passes. Batches are drawn at random from the available static and dynamic pools, at most one
 * challenge per objective type, then sorted by type, and entries past the normal count are flagged
 * as needing a subscription. Each day's points are limited to a daily amount and sent to a
 * leaderboard as a running total. Initialize must run first, because it registers the objective
 * handlers and fetches the progress tab and button that most other methods dereference; SetData
 * restores state from save data and GetData writes it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyChallengeManager : Manager<DailyChallengeManager> {
	public enum FeedbackStates {
		TimeLeft,
		NewDailies,
		Updated,
		Complete,
		ComeBack
	}
	public const string LeaderboardId = "DAILY_CHALLENGES_HIGHSCORES";
	/// <summary>
	/// Slot length in minutes. RefreshTimeSlots divides the 1440-minute day by it, so 180 gives 8
	/// slots starting at 00:00, 03:00 and so on up to 21:00; a paid refresh also adds it to the
	/// current time.
	/// </summary>
	[SerializeField] private int refreshTime = 180;
	/// <summary>
	/// If the chosen slot is fewer than this many minutes away, the batch end moves one more
	/// refreshTime later.
	/// </summary>
	[SerializeField] private int minimumTimeNewChallenges = 5;
	[SerializeField] private int refreshPearlAmount = 10;
	[SerializeField] private int pointsPerDay = 150;
	/// <summary>
	/// The first normalChallenges entries of the sorted active list are free; any entries after
	/// them get SubscriptionRequired.
	/// </summary>
	[SerializeField] private int normalChallenges = 2;
	[SerializeField] private int subscriptionChallenges = 1;
	[SerializeField] private DailyChallenges staticDailyChallenges = new DailyChallenges(DailyChallenge.States.Static);
	[SerializeField] private DailyChallenges dynamicDailyChallenges = new DailyChallenges(DailyChallenge.States.Dynamic);
	[SerializeField] private List<DailyChallengeReward> dailyChallengeRewards = new List<DailyChallengeReward>();
	private List<DailyChallenge> activeDailyChallenges = new List<DailyChallenge>();
	private List<DailyChallenge> availableDailyChallenges = new List<DailyChallenge>();
	private Dictionary<DailyChallengeObjective.ObjectiveTypes, DailyChallengeObjectiveHandler> dailyChallengeObjectiveHandlers = new Dictionary<DailyChallengeObjective.ObjectiveTypes, DailyChallengeObjectiveHandler>();
	/// <summary>
	/// Holds a DateTime.ToString value. While it is empty, neither the coroutine nor UpdateTime
	/// does any countdown work.
	/// </summary>
	private string challengeEndDate = string.Empty;
	private int todaysPoints = 0;
	private int totalPoints = 0;
	private int currentRank = 0;
	private string nextDayDate = null;
	private int dailyTimeLeft = 0;
	private FeedbackStates feedbackState = FeedbackStates.NewDailies;
	private ProgressTab progressTab = null;
	private DailyChallengeButton dailyChallengeButton = null;
	private bool handleChallenges = true;
	/// <summary>
	/// Seconds until challengeEndDate. A negative value makes HandleChallenges reroll, and
	/// TimeLeftFormatted then shows "0".
	/// </summary>
	private int timeLeft = -1;
	private System.DateTime[] timeSlots = null;
	private ArrayList dailyChallengeRewardData = new ArrayList();
	private bool targetFocused = false;
	
	public int RefreshTime {
		get { return refreshTime; }
		set { refreshTime = value; }
	}
	public int MinimumTimeNewChallenges {
		get { return minimumTimeNewChallenges; }
		set { minimumTimeNewChallenges = value; }
	}
	public int RefreshPearlAmount {
		get { return refreshPearlAmount; }
		set { refreshPearlAmount = value; }
	}
	public int RefreshAmount {
		// Price of a manual reroll. With pearls active it is refreshPearlAmount itself (10);
		// otherwise it is multiplied by 250 (2500), and RefreshChallenges charges it in gems.
		get { return refreshPearlAmount * (BuildProfile.Instance.PearlsActive ? 1 : 250); }
	}
	public int PointsPerDay {
		get { return pointsPerDay; }
		set { pointsPerDay = value; }
	}
	public int NormalChallenges {
		get { return normalChallenges; }
		set { normalChallenges = value; }
	}
	public int SubscriptionChallenges {
		get { return subscriptionChallenges; }
		set { subscriptionChallenges = value; }
	}
	public int TotalChallenges {
		get { return normalChallenges + subscriptionChallenges; }
	}
	public DailyChallenges StaticDailyChallenges {
		get { return staticDailyChallenges; }
	}
	public DailyChallenges DynamicDailyChallenges {
		get { return dynamicDailyChallenges; }
	}
	public List<DailyChallengeReward> DailyChallengeRewards {
		get { return dailyChallengeRewards; }
	}
	public List<DailyChallenge> ActiveDailyChallenges {
		get { return activeDailyChallenges; }
	}
    public int TodaysPoints
	{
        get { return todaysPoints; }
    }
    public int TotalPoints
	{
        get { return totalPoints; }
    }
	public int CurrentRank {
		get { return currentRank; }
		set { currentRank = value; }
	}
	public string DailyTimeLeftFormatted {
		get { return !dailyTimeLeft.IsNegative() ? dailyTimeLeft.FormatTime() : "0"; }
	}
	public float Ratio
	{
		// Divides by pointsPerDay as a float, so the result is a fraction of the daily amount.
		get { return todaysPoints.Max(pointsPerDay) / (float)pointsPerDay; }
	}
	public int PointsLeft
	{
		get { return pointsPerDay - todaysPoints; }
	}
	public bool ChallengesAvailable
	{
		// True only while today's limit is not reached and at least one challenge is active.
		get { return PointsLeft.IsPositive() && activeDailyChallenges.IsFilled(); }
	}
	public string RatioFormatted
	{
		get { return string.Format("{0}/{1}", todaysPoints, pointsPerDay); }
    }
	public FeedbackStates FeedbackState {
		get { return feedbackState; }
		// The button is redrawn only on an actual change of state, and only when it is enabled.
		set {
			if (feedbackState != value) {
				feedbackState = value;
				if (dailyChallengeButton.Enabled) {
					dailyChallengeButton.UpdateButton();
				}
			}
		}
	}
	public ProgressTab ProgressTab {
		get { return progressTab; }
	}
	public string TimeLeftFormatted
	{
        get { return !timeLeft.IsNegative() ? timeLeft.FormatTime() : "0"; }
	}
	public bool TargetFocused {
		get { return targetFocused; }
		set { targetFocused = value; }
	}

	public override void Initialize() {
		base.Initialize();
		// Registers one handler per objective type. Dictionary.Add throws on a repeated key, so
		// this loop can run only once per instance.
		foreach (DailyChallengeObjective.ObjectiveTypes ObjectiveTypes in System.Enum.GetValues(typeof(DailyChallengeObjective.ObjectiveTypes))) {
			DailyChallengeObjectiveHandler dailyChallengeObjectiveHandler = new DailyChallengeObjectiveHandler(ObjectiveTypes);
			dailyChallengeObjectiveHandlers.Add(ObjectiveTypes, dailyChallengeObjectiveHandler);
		}
		progressTab = Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ProgressTab] as ProgressTab;
		dailyChallengeButton = Manager<MenuManager>.Instance.InGameMenu.DailyChallengeButton;
		RefreshTimeSlots();
		// The coroutine is started by name, so the string must match the HandleChallenges method
		// name exactly.
		StartCoroutine("HandleChallenges");
	}
	public override void NewGame() {
		base.NewGame();
		// Rolls a fresh batch without charging, then resets today's points and rewards.
		RefreshChallenges(true);
		Refresh();
	}

	public void AddPoints(int points) {
		// totalPoints grows by the real change in todaysPoints after the Max call, not by the raw
		// award. For example, a change from 140 to 150 adds 10 to the total whatever value points
		// had.
		int tempTodaysPoints = todaysPoints;
		todaysPoints = (todaysPoints + points).Max(pointsPerDay);
		totalPoints += todaysPoints - tempTodaysPoints;
        Manager<LeaderboardManager>.Instance.UpdateLeaderboard(LeaderboardId, System.Convert.ToInt64(totalPoints));
		if (progressTab.Enabled) {
			progressTab.Refresh();
			// ComeBack is set here only while the progress tab is enabled.
			if (!PointsLeft.IsPositive()) {
				FeedbackState = FeedbackStates.ComeBack;
			}
		}
	}
	public void RefreshChallenges(bool automaticRefresh = true) {
        // An automatic refresh is free. A manual one goes ahead only if HandleTransaction reports
        // that the cost was paid.
        if (automaticRefresh || Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems, RefreshAmount, false)) {
			challengeEndDate = GetNearestTimeSlot(automaticRefresh);
			UpdateTime();
			// Each challenge removed from the active list is deactivated first, so it drops out of
			// the current batch before new ones are drawn.
			activeDailyChallenges.Clear(delegate(DailyChallenge a) {
				a.Deactivate();
			});
			UpdateActiveDailyChallenges(automaticRefresh);
			// A manual refresh saves at once; automatic refreshes from the coroutine save in
			// HandleChallenges.
			if (!automaticRefresh) {
				progressTab.Refresh();

				HandleData.SaveGame();
			}
		}
	}
	public void UpdateActiveDailyChallenges(bool automaticRefresh = true) {
		// The pool is rebuilt on every call. It stays empty once today's limit is reached, which
		// leads to the ComeBack branch below.
		availableDailyChallenges.Clear();
		if (PointsLeft.IsPositive())
		{
			availableDailyChallenges = staticDailyChallenges.Challenges.FindAll(sdc => sdc.IsAvailable);
 			availableDailyChallenges.AddRange(dynamicDailyChallenges.Challenges.FindAll(ddc => ddc.IsAvailable));
		}
 
		if (availableDailyChallenges.IsFilled()) {
			// After each pick, every challenge sharing the picked objective type is removed from
			// the pool. With pool types A, A, B and TotalChallenges 3, at most two get picked, so
			// the batch can be smaller than TotalChallenges.
			while (activeDailyChallenges.Count < TotalChallenges && availableDailyChallenges.IsFilled()) {
				DailyChallenge dailyChallenge = availableDailyChallenges.RandomEntry();
								availableDailyChallenges = availableDailyChallenges.FindAll(adc => adc.DailyChallengeObjective.ObjectiveType != dailyChallenge.DailyChallengeObjective.ObjectiveType);
 				activeDailyChallenges.Add(dailyChallenge);
				dailyChallenge.Activate(false);
			}
            // Sorting must come before the subscription flags, because the flag depends on list
            // position. With 2 normal and 1 subscription challenge, the entry at index 2 requires
            // a subscription.
            activeDailyChallenges.Sort(SortByType);
 			activeDailyChallenges.HandleAction(d => {
				d.SubscriptionRequired = (activeDailyChallenges.IndexOf(d) >= normalChallenges);
			});
			UpdateObjectives();
			if (progressTab.Enabled) {
				progressTab.UpdateChallenges(false);
			}
 			// An automatic reroll shows NewDailies unless the inventory popup and progress tab are
 			// both open; otherwise the button counts down with TimeLeft.
 			if (automaticRefresh && (!Manager<MenuManager>.Instance.InventoryPopup.Enabled || !progressTab.Enabled)) {
				FeedbackState = FeedbackStates.NewDailies;
			} else {
				FeedbackState = FeedbackStates.TimeLeft;
			}
		} else {
			FeedbackState = FeedbackStates.ComeBack;
		}
	}
    int SortByType(DailyChallenge a, DailyChallenge b)
    {
        return a.DailyChallengeObjective.ObjectiveType.CompareTo(b.DailyChallengeObjective.ObjectiveType);
    }
    /// <summary>
    /// Zero or negative amounts are ignored. The lookup depends on Initialize having registered
    /// every objective type.
    /// </summary>
    public void UpdateObjectives(DailyChallengeObjective.ObjectiveTypes objectiveType, DailyChallengeObjective.UpdateTypes updateType, int amount = 1, Entity entity = null) {
		if (amount.IsPositive()) {
			dailyChallengeObjectiveHandlers[objectiveType].UpdateObjectives(updateType, amount, entity);
		}
	}
	public void UpdateObjectives() {
		// Completes each unlocked challenge whose objective is done, then redraws the in-game
		// button.
		activeDailyChallenges.HandleAction(adc => adc.IsUnlocked && adc.DailyChallengeObjective.IsCompleted, adc => {
			adc.HandleComplete();
		});
		Manager<MenuManager>.Instance.InGameMenu.DailyChallengeButton.UpdateButton();
	}
	private string GetNearestTimeSlot(bool automaticRefresh = true) {
		RefreshTimeSlots();
		System.DateTime localTime = TimeData.LocalTime;
		// A manual refresh looks for the first slot after now plus refreshTime. At 10:20 with
		// 180-minute slots it picks 15:00 instead of 12:00.
		if (!automaticRefresh) {
			localTime = localTime.AddMinutes(refreshTime);
		}
		System.DateTime nearestTimeSlot = TimeData.Epoch;
		foreach (System.DateTime timeSlot in timeSlots) {
			// Only the day of month and the hour are compared, so a slot starting in the current
			// hour is never chosen.
			if (timeSlot.Day == localTime.Day && timeSlot.Hour > localTime.Hour) {
				nearestTimeSlot = timeSlot;
				break;
			}
		}
		// When no slot is left today, for example at 22:00, the end becomes midnight tomorrow.
		if (nearestTimeSlot == TimeData.Epoch) {
			nearestTimeSlot = timeSlots.First().AddDays(1);
		}
		if (TimeData.GetMinutesLeft(nearestTimeSlot, localTime) < minimumTimeNewChallenges) {
			nearestTimeSlot = nearestTimeSlot.AddMinutes(refreshTime);
		}
		return nearestTimeSlot.ToString();
	}
	private void RefreshTimeSlots() {
		System.DateTime time = TimeData.LocalTime;
		System.DateTime today = new System.DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
		// Integer division: 500-minute slots give 2 slots and ignore the remainder, and a
		// refreshTime of 0 throws DivideByZeroException.
		int count = 1440 / refreshTime;
		timeSlots = new System.DateTime[count];
		for (int i = 0; i < count; i++) {
			timeSlots[i] = today.AddMinutes(i * refreshTime);
		}
		// Midnight tomorrow, as text; UpdateDailyTime counts down to it.
		nextDayDate = timeSlots.First().AddDays(1).ToString();
	}
	private IEnumerator HandleChallenges() {
		while (handleChallenges) {
			UpdateDailyTime();
			// Countdown and rerolls are paused while the intro tutorial runs or before any batch
			// end has been set.
			if (!string.IsNullOrEmpty(challengeEndDate) && !Manager<TutorialManager>.Instance.IntroTutorial) {
				UpdateTime();
				if (timeLeft.IsNegative())
				{
					RefreshChallenges(true);
                    HandleData.SaveGame();
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	private void UpdateDailyTime() {
		if (!string.IsNullOrEmpty(nextDayDate)) {
			dailyTimeLeft = TimeData.GetSecondsLeft(nextDayDate, TimeData.DateAndTime);
			if (progressTab.Enabled) {
				progressTab.UpdateDailyTime();
			}
		}
	}
	private void UpdateTime() {
		if (!string.IsNullOrEmpty(challengeEndDate)) {
			timeLeft = TimeData.GetSecondsLeft(challengeEndDate, TimeData.DateAndTime);
			if (progressTab.Enabled) {
				progressTab.UpdateTime();
			}
			if (FeedbackState == FeedbackStates.ComeBack && ChallengesAvailable)
			{
				FeedbackState = FeedbackStates.TimeLeft;
			}
			if (dailyChallengeButton.Enabled) {
				dailyChallengeButton.UpdateTime();
			}
		}
	}
	public void Refresh() {
		// Daily reset. The tab's previous points are zeroed too, so its progress display starts
		// from zero.
		todaysPoints = 0;
		progressTab.PreviousTodaysPoints = todaysPoints;
		RefreshRewards();
		if (progressTab.Enabled) {
			progressTab.Refresh();
		}
		dailyChallengeButton.Refresh();
		if (!Manager<MenuManager>.Instance.InventoryPopup.Enabled || !progressTab.Enabled) {
			FeedbackState = FeedbackStates.NewDailies;
		} else {
			FeedbackState = FeedbackStates.TimeLeft;
		}
	}
	public void RefreshRewards() {
		dailyChallengeRewards.HandleAction(r => r.Refresh());
	}
	protected override void SetData() {
		// These keys must match the ones GetData writes.
		totalPoints = HandleData.StringToInt(0, Manager<DailyChallengeManager>.saveData.Get("TotalPoints"));
		string tempChallengeEndDate = Manager<DailyChallengeManager>.saveData.Get("EndDate");
		staticDailyChallenges.SetList(Manager<DailyChallengeManager>.saveData.GetArrayList("StaticDailyChallenges"));
		dynamicDailyChallenges.SetList(Manager<DailyChallengeManager>.saveData.GetArrayList("DynamicDailyChallenges"));
		// Today's points and rewards are restored only if the last load was today; otherwise the
		// daily reset runs.
		if (TimeData.IsToday(HandleData.LastLoadDate)) {
			todaysPoints = HandleData.StringToInt(0, Manager<DailyChallengeManager>.saveData.Get("TodaysPoints"));
			progressTab.PreviousTodaysPoints = todaysPoints;
			SetList(Manager<DailyChallengeManager>.saveData.GetArrayList("Rewards"));
		} else {
			Refresh();
		}
		// A saved end that is still in the future keeps the batch and tops it up without charging;
		// an expired or missing end forces a reroll.
		if (!string.IsNullOrEmpty(tempChallengeEndDate) && !TimeData.GetSecondsLeft(tempChallengeEndDate, TimeData.DateAndTime).IsNegative()) {
			challengeEndDate = tempChallengeEndDate;
			FeedbackState = FeedbackStates.TimeLeft;
			if (activeDailyChallenges.IsEmpty()) {
				RefreshChallenges();
			} else {
				UpdateActiveDailyChallenges(false);
			}
		} else {
			RefreshChallenges();
		}
         // Sorting and flagging run again so that every branch above leaves the list ordered with
         // correct subscription flags.
         activeDailyChallenges.Sort(SortByType);
        activeDailyChallenges.HandleAction(d => {
			d.SubscriptionRequired = (activeDailyChallenges.IndexOf(d) >= normalChallenges);
		});
		// With no challenges or no points left, the button asks the player to come back.
		if (activeDailyChallenges.IsEmpty() || !PointsLeft.IsPositive()) {
			FeedbackState = FeedbackStates.ComeBack;
		}
	}
	public override void GetData(Hashtable data) {
		// All values are written into saveData before base.GetData(data) runs.
		Manager<DailyChallengeManager>.saveData["TotalPoints"] = totalPoints;
		Manager<DailyChallengeManager>.saveData["EndDate"] = challengeEndDate;
		Manager<DailyChallengeManager>.saveData["StaticDailyChallenges"] = staticDailyChallenges.GetList();
		Manager<DailyChallengeManager>.saveData["DynamicDailyChallenges"] = dynamicDailyChallenges.GetList();
		Manager<DailyChallengeManager>.saveData["TodaysPoints"] = todaysPoints;
		Manager<DailyChallengeManager>.saveData["Rewards"] = GetList();
		base.GetData(data);
	}
	private void SetList(ArrayList dailyChallengeRewardData) {
		this.dailyChallengeRewardData = dailyChallengeRewardData;
		// With no saved reward data, the rewards are reset; otherwise saved entries are applied to
		// dailyChallengeRewards by index.
		if (dailyChallengeRewardData.IsEmpty()) {
			RefreshRewards();
		} else {
			for (int i = 0; i < dailyChallengeRewardData.Count; i++) {
				dailyChallengeRewards[i].SetData(dailyChallengeRewardData[i].ToHashtable());
			}
		}
	}
	private ArrayList GetList() {
		// The same ArrayList is reused: it is cleared, then filled with one entry per reward in
		// list order, matching how SetList reads it.
		dailyChallengeRewardData.Clear();
		for (int i = 0; i < dailyChallengeRewards.Count; i++) {
			dailyChallengeRewardData.Set(i, dailyChallengeRewards[i].GetData());
		}
		return dailyChallengeRewardData;
	}
}
