/*
 * Draws one daily challenge row. Locked challenges show the Inactive subtree, and unlocked ones
 * show a description, points, a progress bar and ratio text. UpdateField either redraws these
 * values directly through UpdateValues or, when the objective has changed, starts a coroutine.
 * That coroutine waits until the row is visible in the progress tab and then hands the bar, label
 * and colors to a shared progress animation. HandleAnimation clears the objective's changed flag
 * and redraws the row as available, and Disable stops a pending coroutine.
 */
using System.Collections;
using UnityEngine;

public class DailyChallengeField : UIObject
{
	[SerializeField]
	private Color activeColor;

	[SerializeField]
	private Color completeColor;

	[SerializeField]
	private Color inactiveColor;
	
	
	private UILabel descriptionLabel;
	
	private UILabel ratioLabel;
	
	private UILabel pointsLabel;
	private Label pointsLabelSettings;
	
	private UISlider ratioSlider;
	
	private DailyChallenge dailyChallenge;
	private DailyChallengeBadge dailyChallengeBadge;
	
	private TodaysProgressAnimation todaysProgressAnimation;
	private Coroutine animationCoroutine;
	
	
	public DailyChallenge DailyChallenge { get { return dailyChallenge; } }
	
	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		dailyChallengeBadge = CachedTransform.FindChild("Badge").GetComponent<DailyChallengeBadge>();
		dailyChallengeBadge.InitializeBase();
		
		cachedTransforms.Add("Active", CachedTransform.FindChild("Active"));
		cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));
		cachedTransforms.Add("Points", CachedTransform.FindChild("Active/Points"));
		cachedTransforms.Add("PointsActive", CachedTransform.FindChild("Active/Points/IconActive"));
		cachedTransforms.Add("PointsInactive", CachedTransform.FindChild("Active/Points/IconInactive"));
		
		descriptionLabel = CachedTransform.FindChild("Active/Description").GetComponent<UILabel>();
		
		ratioLabel = CachedTransform.FindChild("Active/Ratio").GetComponent<UILabel>();
		
		pointsLabel = CachedTransform.FindChild("Active/Points/Amount").GetComponent<UILabel>();
		pointsLabelSettings = CachedTransform.FindChild("Active/Points/Amount").GetComponent<Label>();
		
		ratioSlider = CachedTransform.FindChild("Active/ProgressBar/Bar").GetComponent<UISlider>();
	}
	#endregion
	

	#region Updating
	public void UpdateField(DailyChallenge dailyChallenge, bool isAvailable)
	{
		Enable();
		
		this.dailyChallenge = dailyChallenge;
		
		cachedTransforms["Active"].gameObject.SetActive(dailyChallenge.IsUnlocked);
		cachedTransforms["Inactive"].gameObject.SetActive(!dailyChallenge.IsUnlocked);
		
		if (dailyChallenge.IsUnlocked)
		{
			descriptionLabel.text = dailyChallenge.LocalizedDescription;
			
			pointsLabel.text = dailyChallenge.PointsReward.ToString();
			
			// Only a changed objective that is still available or already completed is animated;
			// any other change falls through to a plain redraw.
			if (dailyChallenge.DailyChallengeObjective.IsChanged && (isAvailable || dailyChallenge.DailyChallengeObjective.IsCompleted))
			{
				animationCoroutine = StartCoroutine(StartAnimation());
			}
			else
			{
				// The redraw is skipped while a coroutine is waiting or an animation is still
				// busy, so static values don't overwrite the bar mid-animation. A free animation
				// is dropped here.
				if (animationCoroutine == null || todaysProgressAnimation == null || todaysProgressAnimation.IsFree)
				{
					todaysProgressAnimation = null;
					
					UpdateValues(isAvailable);
				}
			}
		}
		
		dailyChallengeBadge.UpdateBadge(dailyChallenge);
	}
	

	public override void Disable()
	{
		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
		}
		
		base.Disable();
	}
	
	
	private IEnumerator StartAnimation()
	{
		bool isVisible = false;
		
		// Polls once per frame, and the first check runs only after one frame has passed.
		while (isVisible == false)
		{
			yield return null;
			
			isVisible = Manager<DailyChallengeManager>.Instance.ProgressTab.IsVisible(ratioLabel);
		}
		
		DailyChallengeObjective objective = dailyChallenge.DailyChallengeObjective;
		
		todaysProgressAnimation = (TodaysProgressAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.TodaysProgressAnimation);
		// The animation starts at the old amount and runs by the difference. For example, before
		// 3, current 5 and required 10 starts at 3 and adds 2 toward 10.
		todaysProgressAnimation.StartAnimation(objective.AmountBeforeChange,
												objective.CurrentAmount - objective.AmountBeforeChange,
												objective.RequiredAmount,
												cachedTransforms["Points"],
												ratioSlider,
												ratioLabel,
												activeColor,
												completeColor,
												this);
		
		// Cleared so that later UpdateField calls no longer see a pending coroutine.
		animationCoroutine = null;
	}
	
	
	public void UpdateValues(bool isAvailable)
	{
		ratioLabel.text = dailyChallenge.DailyChallengeObjective.RatioFormatted;
		// An unavailable challenge shows a full bar regardless of its progress.
		ratioSlider.value = isAvailable ? dailyChallenge.DailyChallengeObjective.RatioPercentage : 1;
		
		// Completion wins over availability: a completed challenge gets completeColor, otherwise
		// the color is active or inactive by isAvailable.
		ratioSlider.foregroundWidget.color = dailyChallenge.IsCompleted ? completeColor : isAvailable ? activeColor : inactiveColor;
		
		// The points icon and label use the active style only for an unfinished, available
		// challenge.
		bool vipSkin = dailyChallenge.IsCompleted == false && isAvailable;
		
		pointsLabelSettings.UpdateState(vipSkin ? Label.States.Points : Label.States.Inactive);
	
		cachedTransforms["PointsActive"].gameObject.SetActive(vipSkin);
		cachedTransforms["PointsInactive"].gameObject.SetActive(!vipSkin);
	}
	
	
	public void BecomeVIP()
	{
		// Only sets which tab the inventory popup starts on; nothing here opens it.
		Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;
	}
	
	
	public void HandleAnimation()
	{
		dailyChallenge.DailyChallengeObjective.IsChanged = false;
		
		UpdateValues(true);
		
		dailyChallengeBadge.UpdateBadge(dailyChallenge);
	}
	#endregion
}
