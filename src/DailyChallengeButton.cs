/*
 * Shows the daily challenge's feedback state and remaining time, reading both from the
 * DailyChallengeManager whenever Refresh runs. A press opens the progress tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyChallengeButton : UIObject {
	private UILabel timeLabel;

	private Dictionary<DailyChallengeManager.FeedbackStates, GameObject> states = new Dictionary<DailyChallengeManager.FeedbackStates, GameObject>();

	#region Initialization

	public override void InitializeBase() {
		base.InitializeBase();

		// Each FeedbackStates value needs a child whose name matches the value's name. That child
		// becomes the object shown for that state.
		foreach (DailyChallengeManager.FeedbackStates state in Enum.GetValues(typeof(DailyChallengeManager.FeedbackStates))) {
			states.Add(state, CachedTransform.FindChild(state.ToString()).gameObject);
		}

		timeLabel = CachedTransform.FindChild("TimeLeft/Bar/Text").GetComponent<UILabel>();

		Refresh();
	}

	#endregion

	public void UpdateButton() {
		foreach (KeyValuePair<DailyChallengeManager.FeedbackStates, GameObject> kvp in states) {
			// Only the child keyed by the manager's current state stays active.
			kvp.Value.SetActive(Manager<DailyChallengeManager>.Instance.FeedbackState == kvp.Key);
		}
	}

	public void UpdateTime() {
		timeLabel.text = Manager<DailyChallengeManager>.Instance.TimeLeftFormatted;
	}

	public override void Refresh() {
		base.Refresh();

		UpdateButton();
		UpdateTime();
	}

	public void ShowDailies() {
		if (!IsTouchOrMouseInteractionAllowed()) { return; }
		
		Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.ProgressTab;
	}
}
