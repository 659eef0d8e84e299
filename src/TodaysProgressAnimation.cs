/*
 * Animates a progress slider filling from a current point total to a new one, with an optional
 * burst and sound. The StartAnimation overload stores the slider, label, colors and target, places
 * the burst, then starts the base coroutine. HandleAnimation shows the gain, waits, runs
 * HandlePoints to fill the bar, then completes and frees the object. Without a daily challenge
 * field the burst plays at the start. With a field it plays only at the end if that challenge is
 * completed, and the field is then told to animate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TodaysProgressAnimation : AnimationObject
{
	#region Variables

	private int currentPoints = 0;
	private int addedPoints = 0;
	private int maxPoints = 0;
	private Transform targetTransform = null;
	private UISlider uiSlider = null;
	private UILabel uiLabel = null;
	private Color activeColor = Color.clear;
	private Color completeColor = Color.clear;
	private DailyChallengeField dailyChallengeField = null;
	private ParticleHandler burstParticle = null;

	#endregion

	#region Private Methods

	private void SetBurst()
	{
		// The burst is created once and then reused. Each call moves it under the current target
		// and copies the target's layer so it renders with it. StopParticle then stops and
		// detaches it, leaving it where it sat.
		if(burstParticle == null) {
			burstParticle = GameResources.CreateParticle("UI_BURST", targetTransform, Vector3.zero, ParticleHandler.ParticleMode.None).GetComponent<ParticleHandler>();
		} else {
			burstParticle.CachedTransform.parent = targetTransform;
			burstParticle.CachedTransform.ResetLocal();
		}
		burstParticle.gameObject.layer = targetTransform.gameObject.layer;
		StopParticle();
	}

	#endregion

	#region AnimationObject Overrides

	public void StartAnimation(int currentPoints, int addedPoints, int maxPoints, Transform targetTransform, UISlider uiSlider, UILabel uiLabel, Color activeColor, Color completeColor, DailyChallengeField dailyChallengeField = null)
	{
		this.currentPoints = currentPoints;
		this.addedPoints = addedPoints;
		this.maxPoints = maxPoints;
		this.targetTransform = targetTransform;
		this.uiSlider = uiSlider;
		this.uiLabel = uiLabel;
		this.activeColor = activeColor;
		this.completeColor = completeColor;
		this.dailyChallengeField = dailyChallengeField;

		SetBurst();
		StartAnimation();
	}

	public override IEnumerator HandleAnimation()
	{
		if(dailyChallengeField == null) {
			burstParticle.HandleMode(ParticleHandler.ParticleMode.Emit);
			Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");
		}

		uiSlider.foregroundWidget.color = activeColor;
		uiLabel.text = "+" + ((currentPoints + addedPoints).Max(maxPoints) - currentPoints).ToString();

		uiSlider.value = (float)currentPoints / (float)maxPoints;

		yield return new WaitForSeconds(1.5f);

		yield return StartCoroutine(HandlePoints());

		HandleComplete();
	}

	private IEnumerator HandlePoints()
	{
		int targetPoints = (currentPoints + addedPoints).Max(maxPoints);

		float startPercentage = ((float)currentPoints / (float)maxPoints);
		float targetPercentage = ((float)targetPoints / (float)maxPoints);
		float difference = targetPercentage - startPercentage;
		// Fill time scales with the fraction gained. With currentPoints 30, a target of 60 and
		// maxPoints 100, the difference is 0.3, which gives 0.9 seconds without a field and about
		// 0.2 with one.
		float fillLerpTime = difference * (dailyChallengeField == null ? 3.0f : 0.666f);

		float elapsed = 0.0f;

		while(elapsed < fillLerpTime) {
			elapsed = (elapsed + Time.deltaTime).Max(fillLerpTime);

			float percentage = startPercentage + (difference * Mathf.Lerp(0.0f, 1.0f, elapsed / fillLerpTime));

			uiSlider.value = percentage;
			uiLabel.text = string.Format("{0}/{1}", Mathf.FloorToInt(percentage * (float)maxPoints), maxPoints);

			yield return new WaitForSeconds(Time.deltaTime);
		}

		// The values are snapped to the exact target so the label shows whole numbers. The
		// complete color is used only when the total reaches maxPoints exactly.
		currentPoints = targetPoints;

		uiSlider.value = (float)currentPoints / (float)maxPoints;
		uiLabel.text = string.Format("{0}/{1}", currentPoints, maxPoints);

		uiSlider.foregroundWidget.color = currentPoints == maxPoints ? completeColor : activeColor;

		// This second burst is placed at the target first, because the earlier SetBurst left it
		// detached.
		if(dailyChallengeField != null) {
			if(dailyChallengeField.DailyChallenge.IsCompleted) {
				SetBurst();
				burstParticle.HandleMode(ParticleHandler.ParticleMode.Emit);

				Manager<AudioManager>.Instance.Play("xp-item-purchase-burst");
			}

			dailyChallengeField.HandleAnimation();
		}

		yield break;
	}

	public override void Clear()
	{
		base.Clear();

		StopParticle();
	}

	public void StopParticle()
	{
		if(burstParticle != null && burstParticle.CachedTransform.parent != null) {
			burstParticle.HandleMode(ParticleHandler.ParticleMode.Stop);
			burstParticle.CachedTransform.parent = null;
		}
	}

	#endregion
}
