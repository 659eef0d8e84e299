/*
 * Draws the level and experience bar from LevelManager. It can shift itself vertically by
 * xpBarOffset when another bar takes its place.
 */
using UnityEngine;

public class XPBar : UIObject {
	private LocalizedObject levelLocalizedObject;
	private UISlider xpSlider;
	private UISlider forecastSlider;

	[SerializeField] private float xpBarOffset = -140;
	private float targetPercentage;
	
	public override void InitializeBase() {
		base.InitializeBase();

		levelLocalizedObject = CachedTransform.FindChild("Bar/Level").GetComponent<LocalizedObject>();
		xpSlider = CachedTransform.FindChild("Bar/Fill/Foreground").GetComponent<UISlider>();
		forecastSlider = CachedTransform.FindChild("Bar/Fill/Forecast").GetComponent<UISlider>();
	}

	public void UpdateOffset(bool offsetEnabled = false) {
		// The two-value Vector3 constructor leaves z at 0. With the default offset, the bar sits
		// at y -140.
		CachedTransform.localPosition = new Vector3(0, offsetEnabled ? xpBarOffset : 0);
	}

	public void UpdateBar(float _targetPercentage = 0) {
		if (!Manager<LevelManager>.Instance.ReachedCap) {
			targetPercentage = _targetPercentage > 0 ? _targetPercentage : Manager<LevelManager>.Instance.XPPercentage();

			// On a completed level, the level-up runs, the label updates and the foreground
			// restarts at 0. The forecast below reads XPPercentage after the level-up.
			if (Manager<LevelManager>.Instance.LevelComplete) {
				Manager<LevelManager>.Instance.HandleLevelUp();
				UpdateLevel();
				targetPercentage = 0;
			}

			forecastSlider.value = Manager<LevelManager>.Instance.XPPercentage();

			xpSlider.value = targetPercentage;
		}
	}

	public void UpdateLevel() {
		levelLocalizedObject.UpdateLabel(string.Empty, Manager<LevelManager>.Instance.Level);
	}
}
