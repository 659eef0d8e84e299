/*
 * Drives a UISlider from a start fraction to an end fraction over a duration. StartProgress sets
 * the slider to the start value and launches Automatic, which interpolates by elapsed time and
 * then calls StopProgress. StopProgress snaps the slider to the end value and restores the
 * defaults of 0, 1 and 1 second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProgressBarFloater : FloaterObject {
	protected float percentage;
	private float startPercentage;
	private float endPercentage = 1f;
	private float duration = 1f;

	protected UISlider percentageSlider;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition) {
		base.Initialize(_id, _type, _entity, _worldPosition);

		if(!cachedTransforms.ContainsKey("Bar")) {
			cachedTransforms.Add("Bar", CachedTransform.FindChild("Bar"));
		}

		percentageSlider = cachedTransforms["Bar"].GetComponent<UISlider>();
	}

	public void StartProgress(float _startPercentage, float _endPercentage, float _duration) {
		startPercentage = _startPercentage;
		endPercentage = _endPercentage;
		duration = _duration;
		
		percentage = startPercentage;
		UpdateProgress();
		
		StartCoroutine("Automatic");
	}

	public virtual void UpdateProgress() {
		percentageSlider.value = percentage;
	}

	public void StopProgress() {
		StopCoroutine("Automatic");

		percentage = endPercentage;
		UpdateProgress();

		startPercentage = 0f;
		endPercentage = 1f;
		duration = 1f;
	}

	public IEnumerator Automatic() {
		float factor = endPercentage - startPercentage;
		float startTime = Time.time;
		float elapsed = 0f;
		
		// Example: start 0.2, end 1, duration 2; after 1 second percentage is 0.2 + 0.5 × 0.8 =
		// 0.6. The last step may pass the end value, and StopProgress then sets it back to the
		// end.
		while(elapsed < duration) {
			elapsed = Time.time - startTime;
			percentage = startPercentage + ((elapsed / duration) * factor);
			UpdateProgress();
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		StopProgress(); 
		yield return true;
	}
}
