/*
 * Moves the tutorial text bar between an upper and a lower position and swaps its text, driven by
 * UpdateText. Moves run as coroutines on the TutorialManager, and a small queue runs them one
 * after another. A move starts at once only when nothing is queued or moving, and each finished
 * move starts the next queued one. UpAndDown bypasses the queue and waits on the wait flag
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextBar : UIObject {
	public enum MoveTextBar {
		None,
		Up,
		UpWithTextUpdate,
		Down,
		DownWithTextUpdate,
		UpAndDown
	}
	
	private UILabel textLabel;

	private bool wait;
	private bool moving;
	private string lastAddedText;

	private float steps = 10;
	private Vector3 upPosition = new Vector3(0, 80, -200);
	private Vector3 downPos = new Vector3(0, -62, -200);

	private List<IEnumerator> movementQueue = new List<IEnumerator>();

	/// <summary>
	/// The queue never holds more than three moves: once three are pending, a new move replaces the
	/// third instead of being added.
	/// </summary>
	public void AddToQueue(IEnumerator iEnumerator) {
		if (movementQueue.Count == 0 && !moving) {
			Manager<TutorialManager>.Instance.StartCoroutine(iEnumerator);
			return;
		}

		if (movementQueue.Count > 2) {
			movementQueue[2] = iEnumerator;
			return;
		}

		movementQueue.Add(iEnumerator);
	}

	#region Initialization

	public override void InitializeBase() {
		base.InitializeBase();

		textLabel = CachedTransform.FindChild("Text").GetComponent<UILabel>();
	}

	public override void Enable() {
		// Shifts the XP bar to its offset position and hides it before this bar appears.
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateOffset(true);
		Manager<MenuManager>.Instance.InGameMenu.XPBar.Disable();

		base.Enable();
	}

	public IEnumerator UpdateText(TutorialStepPartTextBox textBox, MoveTextBar moveTextBar = MoveTextBar.None, float delay = 0) {
		QuestTree questTree = Manager<QuestManager>.Instance.GetActiveTree(Manager<TutorialManager>.Instance.CurrentTutorialQuest);
		if (questTree == null) { yield break; }

		string text = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/TutorialManager/" + questTree.QuestGiver, questTree.ActiveQuest.DialogID, textBox.ID, string.Empty);

		// Up moves do not record their text as the last added text.
		if (!string.IsNullOrEmpty(text) && text != lastAddedText && moveTextBar != MoveTextBar.Up) {
			lastAddedText = text;
		}

		if (!string.IsNullOrEmpty(text)) { text = text.ProcessNPCs(); }

		switch (moveTextBar) {
			case MoveTextBar.None :
				textLabel.text = text;
				break;

			case MoveTextBar.Up :
			case MoveTextBar.UpWithTextUpdate :
				AddToQueue(MoveUp(text));
				break;
			
			case MoveTextBar.Down :
			case MoveTextBar.DownWithTextUpdate :
				AddToQueue(MoveDown(text));
				break;

			case MoveTextBar.UpAndDown :
				wait = true;
				Manager<TutorialManager>.Instance.StartCoroutine(MoveUp());

				// Polls each frame until the MoveUp started just above clears wait at its end.
				while (wait) {
					yield return new WaitForSeconds(Time.deltaTime);
				}

				yield return new WaitForSeconds(delay);

				textLabel.text = text;
				Manager<TutorialManager>.Instance.StartCoroutine(MoveDown());
				break;
		}

		yield break;
	}

	#endregion


	private IEnumerator MoveUp(string text = "") {
		moving = true;

		Vector3 startPos = CachedTransform.localPosition;

		// With steps at 10 the loop runs 11 times, with t going 0, 0.1 ... 1.0, so the bar ends
		// exactly at upPosition. Because steps is a float, i / steps is not integer division.
		for (int i = 0; i < steps + 1; i++) {
			CachedTransform.localPosition = Vector3.Lerp(startPos, upPosition, i / steps);
			yield return new WaitForSeconds(Time.deltaTime);
		}

		if (!string.IsNullOrEmpty(text)) {
			textLabel.text = text;
		}

		wait = false;
		moving = false;
		CheckQueue();
	}

	private IEnumerator MoveDown(string text = "") {
		moving = true;

		// Unlike MoveUp, this changes the text before the bar slides down.
		if (!string.IsNullOrEmpty(text)) {
			textLabel.text = text;
		}

		Manager<AudioManager>.Instance.Play("tutorial-message-in");

		for (int i = 0; i <= steps; i++) {
			CachedTransform.localPosition = Vector3.Lerp(upPosition, downPos, i / steps);
			yield return new WaitForSeconds(Time.deltaTime);
		}
		moving = false;

		CheckQueue();
	}

	private void CheckQueue() {
		if (movementQueue.Count > 0) {
			Manager<TutorialManager>.Instance.StartCoroutine(movementQueue[0]);
			movementQueue.RemoveAt(0);
		}
	}
}
