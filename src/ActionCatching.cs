/*
 * Runs a net swing and, when it lands on an insect, rewards the catch. Initialize looks for an
 * insect in the catch zone at the character's position and heading, and uses it only to pick the
 * swing animation and its length. Handle looks again at the target position, and only that second
 * lookup decides a catch. On a catch it records progress, shows a popup, removes the insect and
 * then defers to the base action.
 */
using UnityEngine;

/// <summary>
/// Determines the behaviour of the character during a catching-bugs action.
/// </summary>
public class ActionCatching : CharacterAction
{
	/// <summary>
	/// Holds the result of each lookup; Handle sets it back to null after a catch.
	/// </summary>
	private Insect caughtInsect = null;
	
	public ActionCatching()
	{
	}

	#region Methods
	/// <summary>
	/// Initializes the action.
	/// </summary>
	/// <param name="_character">_character.</param>
	/// <param name="_targetPosition">_target position.</param>
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		
		caughtInsect = Manager<GameManager>.Instance.InsectSystem.TryCatchZone(character.CachedTransform.position, character.CachedTransform.eulerAngles.y);
		if(caughtInsect != null)
		{
			// An insect type other than FLYING or CRAWLING leaves animation and length unchanged.
			switch (caughtInsect.InsectType)
			{
				case Insect.InsectTypes.FLYING:
					animation = "swingnet";
					// The action lasts 0.475 of the clip, so a 2-second clip gives 0.95.
					length = character.AnimationComponent.Length(animation) * 0.475f;
					break;
				case Insect.InsectTypes.CRAWLING:
					animation = "swingnetground";
					length = character.AnimationComponent.Length(animation) * 0.475f;
					break;
			}
		}
		else
		{
			// A miss still plays the airborne swing.
			animation = "swingnet";
			length = character.AnimationComponent.Length(animation) * 0.475f;
		}
	}
	
	/// <summary>
	/// Handle this action.
	/// </summary>
	public override void Handle()
	{		
		// Uses targetPosition, not the current position, so the result can differ from
		// Initialize's.
		caughtInsect = Manager<GameManager>.Instance.InsectSystem.TryCatchZone(targetPosition, character.CachedTransform.eulerAngles.y);
		if (caughtInsect != null)
		{			
			// Leaderboard management:
			bool newRecord = Manager<LeaderboardManager>.Instance.SetLocalRecord(caughtInsect.InsectName.ToString (), caughtInsect.Length, ItemCollectableData.CollectableTypes.Bug);

			// Award XP:
			Manager<LevelManager>.Instance.AddXP(Manager<GameManager>.Instance.InsectSystem.CaughtInsectItem.CurrentStage.CollectableData.XP, true, false);
			
			// Create the item:
			Item caughtInsectItem = Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(caughtInsect.GetInsectName(caughtInsect.InsectName), 1, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);
			
			// Update eventual catching objectives:
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Catch, Objective.UpdateTypes.Add, caughtInsectItem);
			// XP came from CaughtInsectItem before this item was created, and DestroyInsect
			// follows these updates.
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Catch, DailyChallengeObjective.UpdateTypes.Add, 1, caughtInsectItem);
						
			// Update UI:
			Manager<MenuManager>.Instance.Set<Popup>("BugCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			((BugCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("BugCaughtPopup")).UpdatePanel(caughtInsectItem, true, !newRecord);
			
			// Destroy caught insect:
			Manager<GameManager>.Instance.InsectSystem.DestroyInsect(caughtInsect);
			
			// Show the standard story notification:
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.CaughtBug, Manager<GameManager>.Instance.InsectSystem.CaughtInsectsInSession);
				
			caughtInsect = null;
		}

		// Runs whether or not anything was caught.
		base.Handle();
	}
	#endregion
}
