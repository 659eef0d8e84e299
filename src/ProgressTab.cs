/*
 * Daily challenge progress tab showing a points bar, rank, total points, time labels, one badge
 * per reward type and a field per active challenge, all read from DailyChallengeManager.
 * InitializeBase caches transforms and builds badges and fields; Show reparents the player preview
 * and calls Refresh, which resets the scroll view, starts the progress animation when today's
 * points changed, and redraws every section. previousTodaysPoints, set from outside and updated
 * once an animation starts, decides whether Refresh animates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressTab : Tab {
	[SerializeField]
	private GameObject rewardBadgePrefab;
	[SerializeField]
	private GameObject dailyChallengeFieldPrefab;

	[SerializeField]
	private List<UITable> uiTables;
	[SerializeField]
	private Color activeColor, completeColor;

	private UISlider slider;
	private UILabel ratioLabel, rankLabel, pointsLabel, dailyTimeLabel, timeLabel;
	private UIScrollView scrollView;
	/// <summary>
	/// One reward badge per reward type, built from the RewardTypes enum in InitializeBase.
	/// </summary>
	private Dictionary<DailyChallengeReward.RewardTypes, DailyChallengeRewardBadge> rewardBadges = new Dictionary<DailyChallengeReward.RewardTypes, DailyChallengeRewardBadge>();
	private List<DailyChallengeField> dailyChallengeFields = new List<DailyChallengeField>();
	private Vector3 panelPosition;

	private int previousTodaysPoints;
	private TodaysProgressAnimation todaysProgressAnimation;
	/// <summary>
	/// True while a points animation is pending; UpdateRatio then leaves the bar and ratio label
	/// alone.
	/// </summary>
	private bool isChanged;

	//Initialization
	public override void InitializeBase() {
		base.InitializeBase();

		cachedTransforms.Add("Preview", CachedTransform.FindChild("ProgressPanel/Content/01_Progress/Preview"));
		cachedTransforms.Add("Challenges", CachedTransform.FindChild("ProgressPanel/Content/02_Challenges"));
		cachedTransforms.Add("Refresh", CachedTransform.FindChild("ProgressPanel/Content/03_Refresh"));
		cachedTransforms.Add("SpeedUpButton", CachedTransform.FindChild("ProgressPanel/Content/03_Refresh/SpeedUpButton/"));
		cachedTransforms.Add("DailyIcon", CachedTransform.FindChild("ProgressPanel/Content/01_Progress/PointsBar/Dailies_Big"));

		slider = CachedTransform.FindChild("ProgressPanel/Content/01_Progress/PointsBar/Bar").GetComponent<UISlider>();
		ratioLabel = CachedTransform.FindChild("ProgressPanel/Content/01_Progress/PointsBar/Bar/Ratio").GetComponent<UILabel>();

		rankLabel = CachedTransform.FindChild("ProgressPanel/Content/01_Progress/Ranking/Rank").GetComponent<UILabel>();

		pointsLabel = CachedTransform.FindChild("ProgressPanel/Content/01_Progress/TotalPoints/Points").GetComponent<UILabel>();

		dailyTimeLabel = CachedTransform.FindChild("ProgressPanel/Content/01_Progress/DailyTimeLeft/Time").GetComponent<UILabel>();
		timeLabel = CachedTransform.FindChild("ProgressPanel/Content/03_Refresh/TimeBanner/Time").GetComponent<UILabel>();

		scrollView = CachedTransform.FindChild("ProgressPanel").GetComponent<UIScrollView>();
		// The panel's starting local position is kept so Refresh can put the view back where it
		// began.
		panelPosition = scrollView.panel.cachedTransform.localPosition;

		foreach (DailyChallengeReward.RewardTypes rewardType in Enum.GetValues(typeof (DailyChallengeReward.RewardTypes))) {
			// Each badge's parent path uses the enum name; a type named Daily would look under
			// Rewards/DailyReward.
			rewardBadges.Add(rewardType, InitializeObject(rewardBadgePrefab, "RewardBadge", CachedTransform.FindChild(string.Format("ProgressPanel/Content/01_Progress/Rewards/{0}Reward", rewardType))) as DailyChallengeRewardBadge);
		}

		// Only one price object on the speed-up button is shown, chosen by the build's
		// PearlsActive flag, and its amount label shows RefreshAmount.
		cachedTransforms["SpeedUpButton"].FindChild("Pearls").gameObject.SetActive(BuildProfile.Instance.PearlsActive);
		cachedTransforms["SpeedUpButton"].FindChild("Gems").gameObject.SetActive(!BuildProfile.Instance.PearlsActive);

		if (BuildProfile.Instance.PearlsActive) {
			cachedTransforms["SpeedUpButton"].FindChild("Pearls/Amount").GetComponent<UILabel>().text = Manager<DailyChallengeManager>.Instance.RefreshAmount.ToString();
		} else {
			cachedTransforms["SpeedUpButton"].FindChild("Gems/Amount").GetComponent<UILabel>().text = Manager<DailyChallengeManager>.Instance.RefreshAmount.ToString();
		}

		// Fields are pre-built for the full TotalChallenges count; UpdateChallenges later calls
		// InitializeObjects again with the active count.
		InitializeObjects(dailyChallengeFields, Manager<DailyChallengeManager>.Instance.TotalChallenges, dailyChallengeFieldPrefab, cachedTransforms["Challenges"].FindChild("Content"));

		UpdateDragCamera(dragCamera);
	}

	/// <summary>
	/// Write-only; Refresh compares it with today's points to decide whether to animate.
	/// </summary>
	public int PreviousTodaysPoints {
		set { previousTodaysPoints = value; }
	}

	public override void Show() {
		base.Show();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(cachedTransforms["Preview"]);

		Refresh();
	}

	public override void Refresh() {
		base.Refresh();

		// Scroll data, panel position and clip offset are reset together so the view returns to
		// its initial scroll state.
		scrollView.ResetData();
		scrollView.panel.cachedTransform.localPosition = panelPosition;
		scrollView.panel.clipOffset = Vector2.zero;

		//Start Animation if Point Changed
		if (previousTodaysPoints != Manager<DailyChallengeManager>.Instance.TodaysPoints) {
			todaysProgressAnimation = (TodaysProgressAnimation) Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.TodaysProgressAnimation);
			todaysProgressAnimation.StartAnimation(previousTodaysPoints, Manager<DailyChallengeManager>.Instance.TodaysPoints - previousTodaysPoints, Manager<DailyChallengeManager>.Instance.PointsPerDay, cachedTransforms["DailyIcon"], slider, ratioLabel, activeColor, completeColor);

			isChanged = true;

			previousTodaysPoints = Manager<DailyChallengeManager>.Instance.TodaysPoints;
		} else if (todaysProgressAnimation == null || todaysProgressAnimation.IsFree) {
			todaysProgressAnimation = null;
			isChanged = false;
		}

		//Show Current Information
		UpdateRatio(true);
		UpdateDailyTime();
		UpdateTime();
		UpdateRank();
		UpdateTotalPoints();
		UpdateRewards();
		UpdateChallenges(true);

		//Headerfield
		uiTables.HandleAction(delegate (UITable t) { t.Reposition(); });

		//Feedback
		if (!Manager<DailyChallengeManager>.Instance.PointsLeft.IsPositive()) {
			Manager<DailyChallengeManager>.Instance.FeedbackState = DailyChallengeManager.FeedbackStates.ComeBack;
		}

		if (Manager<DailyChallengeManager>.Instance.FeedbackState != DailyChallengeManager.FeedbackStates.ComeBack) {
			Manager<DailyChallengeManager>.Instance.FeedbackState = DailyChallengeManager.FeedbackStates.TimeLeft;
		}
	}

	public void UpdateRatio(bool automaticUpdate = false) {
		//Ratio
		if (!isChanged) {
			ratioLabel.text = Manager<DailyChallengeManager>.Instance.RatioFormatted;
			slider.value = Manager<DailyChallengeManager>.Instance.Ratio;
		}

		//Available Activity
		cachedTransforms["Challenges"].gameObject.SetActive(Manager<DailyChallengeManager>.Instance.ChallengesAvailable || isChanged);
		cachedTransforms["SpeedUpButton"].gameObject.SetActive(Manager<DailyChallengeManager>.Instance.ChallengesAvailable);

		//Headerfield
		if (!automaticUpdate) {
			uiTables.HandleAction(delegate (UITable t) { t.Reposition(); });
		}
	}

	public void UpdateDailyTime() {
		dailyTimeLabel.text = Manager<DailyChallengeManager>.Instance.DailyTimeLeftFormatted;
	}

	public void UpdateTime() {
		// While points remain the refresh countdown is shown, otherwise the time left in the day.
		timeLabel.text = Manager<DailyChallengeManager>.Instance.PointsLeft.IsPositive() ? Manager<DailyChallengeManager>.Instance.TimeLeftFormatted : Manager<DailyChallengeManager>.Instance.DailyTimeLeftFormatted;
	}

	public void UpdateRank() {
		// Ranks of zero or below show an ellipsis; the label is then handed to the leaderboard
		// score request.
		rankLabel.text = Manager<DailyChallengeManager>.Instance.CurrentRank.IsPositive() ? Manager<DailyChallengeManager>.Instance.CurrentRank.ToString() : "...";

		Manager<LeaderboardManager>.Instance.GetLeaderboardScore(rankLabel, "DAILY_CHALLENGES_HIGHSCORES", false);
	}

	public void UpdateTotalPoints() {
		pointsLabel.text = Manager<DailyChallengeManager>.Instance.TotalPoints.ToString();
	}

	public void UpdateRewards() {
		foreach (KeyValuePair<DailyChallengeReward.RewardTypes, DailyChallengeRewardBadge> rewardBadge in rewardBadges) {
			// The enum key cast to int indexes DailyChallengeRewards, so that list's order must
			// follow the enum's.
			DailyChallengeReward reward = Manager<DailyChallengeManager>.Instance.DailyChallengeRewards[(int) rewardBadge.Key];

			rewardBadge.Value.UpdateDailyChallengeReward(reward);

			Reward rewardReference = reward.DailyChallengeDynamicReward.Reward;

			// Only the first present kind is shown, checked in order gems, pearls, speed-ups,
			// items; for items, only the first entry and its stack count.
			if (rewardReference.GemRewardExists) {
				rewardBadge.Value.UpdateBadge(Currency.Types.Gems, rewardReference.GemReward);
			} else if (rewardReference.PearlRewardExists) {
				rewardBadge.Value.UpdateBadge(Currency.Types.Pearls, rewardReference.PearlReward);
			} else if (rewardReference.SpeedUpRewardExists) {
				rewardBadge.Value.UpdateBadge(Currency.Types.SpeedUps, rewardReference.SpeedUpReward);
			} else if (rewardReference.RewardedItems.IsFilled()) {
				rewardBadge.Value.UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[rewardReference.RewardedItems[0].ID].Component, rewardReference.RewardedItems[0].Stacks, true);
			}
		}
	}

	public void UpdateChallenges(bool automaticUpdate = false) {
		InitializeObjects(dailyChallengeFields, Manager<DailyChallengeManager>.Instance.ActiveDailyChallenges.Count, dailyChallengeFieldPrefab, cachedTransforms["Challenges"].FindChild("Content"));
		// Every field is disabled, then the first Count fields are filled from the active
		// challenges with the current availability.
		dailyChallengeFields.HandleAction(delegate (DailyChallengeField f) { f.Disable(); });

		for (int i = 0; i < Manager<DailyChallengeManager>.Instance.ActiveDailyChallenges.Count; i++) {
			dailyChallengeFields[i].UpdateField(Manager<DailyChallengeManager>.Instance.ActiveDailyChallenges[i], Manager<DailyChallengeManager>.Instance.ChallengesAvailable);
		}

		//Headerfield
		if (!automaticUpdate) {
			uiTables.HandleAction(delegate (UITable t) { t.Reposition(); });
		}
	}

	//Clicks
	public void ShowLeaderboard() {
		Manager<LeaderboardManager>.Instance.ShowLeaderboard("DAILY_CHALLENGES_HIGHSCORES");
	}

	public void SpeedUp() {
		Manager<DailyChallengeManager>.Instance.RefreshChallenges(false);
	}

	//Adjust Drag Camera
	public override void UpdateResolution() {
		UpdateDragCamera(dragCamera);
	}

	//Other Functions
	public bool IsVisible(UIWidget widget) {
		Vector3[] corners = widget.worldCorners;

		// The widget's four world-space corners are passed to the panel's visibility test.
		return scrollView.panel.IsVisible(corners[0], corners[1], corners[2], corners[3]);
	}
}
