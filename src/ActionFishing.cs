/*
 * Drives a fishing session as a two-phase action on the equipped rod. If the character is not yet
 * using equipment, Initialize casts: it plays the cast animation, points the camera at the water
 * and tells the menu that fishing has begun. Handle then switches to the idle loop and starts the
 * fish system. If the rod is already in use, Initialize reels in, after first handling a pending
 * rewarded video or a last-chance bite. Handle on reel-in records the catch, shows a popup and
 * stores the fish; on cancel it only resets the fishing flags.
 */
using UnityEngine;

public class ActionFishing : CharacterAction
{
	/// <summary>
	/// Fish returned by the fish system at reel-in. Handle reads it and then clears it after
	/// storing the fish.
	/// </summary>
	private Item fishItem;

	/// <summary>
	/// Set from outside through HasHelperAd; UpdateButton consumes it once.
	/// </summary>
	private bool hasHelperAd;

	private bool hasRewardedVideo;

	/// <summary>
	/// Assigned only on the last-chance path in StopFishing; UpdateButton does nothing while it is
	/// null.
	/// </summary>
	private ButtonFloater fishFloater;

	public bool HasHelperAd
	{
		set
		{
			hasHelperAd = value;
		}
	}

	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (character.Mode != Character.Modes.UsingEquipment)
		{
			StartFishing();
		}
		else
		{
			StopFishing();
		}
	}

	public void StartFishing()
	{
		// The cast is refused, and the character cancelled, when there is no target or the fish
		// system reports the tile as blocked.
		if (targetPosition != Vector3.zero && !Manager<GameManager>.Instance.FishSystem.TileIsBlocked(Mathf.RoundToInt(targetPosition.x), Mathf.RoundToInt(targetPosition.z)))
		{
			animation = "idletofish";
			length = character.AnimationComponent.Length(animation);
			updateMixing = true;
			endless = true;
			stopTimer = false;
			character.EquipedItem.GetAnimation().Play(animation);
			if (Manager<GameManager>.Instance.InputSystem.IsTouchOrMouseInteractionAllowed())
			{
				// The camera focus uses the target with its height flattened to zero, and only
				// when touch or mouse interaction is allowed.
				Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.StartDifferentFocus(new Vector3(targetPosition.x, 0f, targetPosition.z), length);
			}
			Manager<AudioManager>.Instance.Play("hengel-zwaaien");
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(true);
		}
		else
		{
			character.Cancel();
		}
	}

	private void FishCaughtWithAd()
	{
		// Clears the ad flags and marks the catch as earned through the ad. It then uses the
		// equipment again, so StopFishing runs with CaughtFishWithAd set.
		Manager<GameManager>.Instance.FishSystem.HasRewardedVideo = false;
		Manager<GameManager>.Instance.FishSystem.CaughtFishWithAd = true;
		Manager<GameManager>.Instance.FishSystem.WatchingFishAd = false;
		Manager<GameManager>.Instance.Player.UseEquipment();
	}

	public void UpdateButton()
	{
		if (!(fishFloater == null))
		{
			// Rewarded-video availability is re-queried on every update. With a video, the button
			// shows the ad offer, and a queued helper ad is shown once. Without one, the button
			// falls back to a pearls offer.
			Manager<GameManager>.Instance.FishSystem.HasRewardedVideo = Manager<AdvertisementManager>.Instance.HasRewardedVideo();
			if (Manager<GameManager>.Instance.FishSystem.HasRewardedVideo)
			{
				((FishingButtonFloater)fishFloater).UpdateAds();
				if (hasHelperAd)
				{
					hasHelperAd = false;
					ShowHelperAd();
				}
			}
			else
			{
				fishFloater.UpdatePearls(5);
			}
		}
	}

	private void ShowNeutralAd()
	{
		Manager<GameManager>.Instance.FishSystem.WatchingFishAd = true;
		Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, FishCaughtWithAd, AdvertisementRewardType.Neutral, null, "Get a fish", "Watch an offer and get a fish!");
	}

	public void ShowHelperAd()
	{
		// The helper ad appears only when the automatic-ads option is on. Cancelling it clears
		// WatchingFishAd through ShowHelperAdCancelled.
		if (Manager<DataManager>.Instance.Options.HandleAutomaticAds)
		{
			Manager<GameManager>.Instance.FishSystem.WatchingFishAd = true;
			Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, FishCaughtWithAd, AdvertisementRewardType.Helper, ShowHelperAdCancelled, "Need help?", "Watch this message and get", "1 fish", "Get help now!");
		}
	}

	public void ShowHelperAdCancelled()
	{
		Manager<GameManager>.Instance.FishSystem.WatchingFishAd = false;
	}

	public void StopFishing()
	{
		// A pending rewarded video comes first. In the editor the catch is granted at once;
		// otherwise the ad is shown. In both cases the reel-in waits for FishCaughtWithAd.
		if (Manager<GameManager>.Instance.FishSystem.HasRewardedVideo)
		{
			if (Application.isEditor)
			{
				FishCaughtWithAd();
			}
			else
			{
				ShowNeutralAd();
			}
			return;
		}
		fishItem = Manager<GameManager>.Instance.FishSystem.CaughtFishItem();
		// On a last chance with a visible floater the session does not end; only the button is
		// refreshed.
		if (Manager<GameManager>.Instance.FishSystem.LastChance && ((Player)character).AreaIndicators.FishingIndicator.Floater != null)
		{
			fishFloater = ((Player)character).AreaIndicators.FishingIndicator.Floater;
			UpdateButton();
			return;
		}
		if (((Player)character).AreaIndicators.FishingIndicator.Floater != null)
		{
			((Player)character).AreaIndicators.FishingIndicator.Floater.RemovePearls();
		}
		// With a fish, the reel-in clip plays for 15% of its length and the biting fish's
		// silhouette is hidden; otherwise the cancel clip plays.
		if (fishItem != null && (Manager<GameManager>.Instance.FishSystem.CaughtFishWithAd || Manager<GameManager>.Instance.FishSystem.CaughtFish))
		{
			animation = "fishbitetoreelin";
			length = character.AnimationComponent.Length(animation) * 0.15f;
			updateMixing = false;
			character.EquipedItem.GetAnimation().Play(animation);
			Manager<GameManager>.Instance.FishSystem.FishBiting.SilhouetteChild.SetActive(value: false);
		}
		else
		{
			animation = "fishcancel";
			length = character.AnimationComponent.Length(animation);
			updateMixing = false;
			character.EquipedItem.GetAnimation().Play(animation);
		}
		FloaterObject floater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.FishingButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment);
		if (floater != null)
		{
			((FishingButtonFloater)floater).InteractionState.ResetState();
		}
		// The camera eases back from the water to the player, as the cast turned it there.
		Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.UndoDifferentFocus(length);
		Manager<GameManager>.Instance.FishSystem.StopFishing();
	}

	public override void Handle()
	{
		// Handle branches on the current clip name, so these names must match the ones that
		// StartFishing and StopFishing set.
		if (character.AnimationComponent.Current == "idletofish")
		{
			character.SetAnimation(0f, "fishingidle");
			character.EquipedItem.GetAnimation().Play("fishingidle");
			Manager<GameManager>.Instance.FishSystem.StartFishing(new Vector3(targetPosition.x, 0f, targetPosition.z));
		}
		else if (character.AnimationComponent.Current == "fishbitetoreelin")
		{
			bool newRecord = Manager<LeaderboardManager>.Instance.SetLocalRecord(fishItem.ID, Manager<GameManager>.Instance.FishSystem.FishBiting.FishLength, ItemCollectableData.CollectableTypes.Fish);
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.CaughtFish, Manager<GameManager>.Instance.FishSystem.CaughtFishInSession);
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Catch, Objective.UpdateTypes.Add, fishItem);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Catch, DailyChallengeObjective.UpdateTypes.Add, 1, fishItem);
			if (fishItem.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable)
			{
				Manager<LevelManager>.Instance.AddXP(fishItem.CurrentStage.CollectableData.XP);
			}
			Manager<MenuManager>.Instance.Set<Popup>("FishCaughtPopup");
			((FishCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("FishCaughtPopup")).UpdatePanel(fishItem, isNewRecord: true, !newRecord);
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(false);
			Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
			character.EquipedItem.GetAnimation().Play("fishcancel");
			// Setting the time to the clip length jumps the rod's cancel clip to its last frame,
			// so the rod returns to rest immediately.
			character.EquipedItem.GetAnimation()["fishcancel"].time = character.EquipedItem.GetAnimation()["fishcancel"].length;
			Manager<GameManager>.Instance.Player.ResetAnimation();
			Manager<GameManager>.Instance.ItemSystem.StoreItem(fishItem);
			// The biting fish is destroyed, and every fish reference is cleared, so the next
			// session starts empty.
			Manager<GameManager>.Instance.FishSystem.DestroyFish(Manager<GameManager>.Instance.FishSystem.FishBiting);
			Manager<GameManager>.Instance.FishSystem.FishBiting = null;
			Manager<GameManager>.Instance.FishSystem.FishBitingItem = null;
			fishItem = null;
			Manager<GameManager>.Instance.Player.IsUsingRod = false;
		}
		else if (character.AnimationComponent.Current == "fishcancel")
		{
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(false);
			Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
			Manager<GameManager>.Instance.Player.IsUsingRod = false;
		}
		base.Handle();
	}
}
