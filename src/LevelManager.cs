/*
 * Tracks the player's XP and turns it into a level using the per-level RequiredXP values in data.
 * level is a zero-based index into data, and previousXP and requiredXP are the cumulative XP at
 * the start and end of that level. SetLevel derives all three from the saved XP on load. AddXP
 * only adds XP, and HandleLevelUp later advances level, repeating while further levels are
 * complete.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class LevelManager : Manager<LevelManager> {
	public List<LevelData> data = new List<LevelData>();

	private int level;
	private int xp;
	private int previousXP;
	private int requiredXP;

	public int Level {
		get {
			return level == 0 ? 1 : level;
		}
	}

	public int XP {
		get {
			return xp;
		}
	}

	public int XPNeeded {
		get {
			return requiredXP - xp;
		}
	}

	/// <summary>
	/// True on the last entry of data, after which HandleLevelUp advances no further.
	/// </summary>
	public bool ReachedCap {
		get {
			return level == data.Count - 1;
		}
	}

	public bool LevelComplete {
		get {
			return xp >= requiredXP;
		}
	}

	/// <summary>
	/// XP to finish the current level plus every later level's requirement; with RequiredXP 100,
	/// 200, 300, xp 250 and level 1 this gives 50 + 300 = 350.
	/// </summary>
	public int XPLeft {
		get {
			if(ReachedCap) {
				return 0;
			} else {
				int xpLeft = XPNeeded;

				for(int i = level + 1; i < data.Count; i++) {
					xpLeft += data[i].RequiredXP;
				}
				return xpLeft;
			}
		}
	}

	public override void Initialize() {
		base.Initialize();

		if(!BuildProfile.Instance.PearlsActive) {
			data.HandleAction(l => { l.Reward.PearlReward = 0; });
		}
	}

	/// <summary>
	/// Progress through the current level from 0 to 1; with previousXP 100, requiredXP 300 and xp
	/// 250 it returns 150 / 200 = 0.75. A positive _xp is used in place of xp.
	/// </summary>
	public float XPPercentage(int _xp = 0) {
		if(ReachedCap) {
			return 1;
		} else {
			return _xp > 0 ? (float)(_xp - previousXP) / (float)(requiredXP - previousXP) : (float)(xp - previousXP) / (float)(requiredXP - previousXP);
		}
	}

	#region EDTIOR
	public void AddLevel(int index) {
		data.Insert(index, new LevelData());
	}

	public void RemoveLevel(int index) {
		data.RemoveAt(index);
	}
	#endregion

	/// <summary>
	/// Non-positive amounts are ignored, and during the intro tutorial XP is dropped unless
	/// ignoreTutorial is set. Levels are not advanced here; HandleLevelUp does that.
	/// </summary>
	public void AddXP(int _xp, bool handleAnimation = true, bool ignoreTutorial = false) {
		if(_xp <= 0) {
			return;
		}

		if(!Manager<TutorialManager>.Instance.IntroTutorial || ignoreTutorial) {
			if(Manager<MenuManager>.Instance.InGameMenu.Enabled && handleAnimation) {
				((XPAnimation)Manager<MenuManager>.Instance.AnimationObjects.GetAnimation(AnimationObjects.AnimationTypes.XPAnimation)).StartAnimation(xp, _xp);
			}

			xp += _xp;
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.XP, DailyChallengeObjective.UpdateTypes.Add, _xp);
			Manager<NotificationManager>.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.Levelup, 172800, true);

			if(!handleAnimation) {
				Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0);
			}
			Manager<AudioManager>.Instance.PlayQueue("xp", false, false);
		}
	}

	/// <summary>
	/// Calls itself after each step, so a large XP gain crosses several levels. level is
	/// incremented before requiredXP is extended, so data[level] then holds the new level's
	/// requirement, while the popup receives the entry of the level just finished.
	/// </summary>
	public void HandleLevelUp() {
		if(!ReachedCap && LevelComplete) {
			((LevelUpPopup)Manager<MenuManager>.Instance.Get<Popup>("LevelUpPopup")).UpdateLevel(data[level], level + 1);
			Manager<MenuManager>.Instance.Set<Popup>("LevelUpPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.LevelUp, DailyChallengeObjective.UpdateTypes.Add, 1);
			level++;
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.Level);

			previousXP = requiredXP;
			requiredXP += data[level].RequiredXP;

			Manager<AnalyticsManager>.Instance.LevelUp();
			Manager<StarterPackManager>.Instance.UpdateStarterPacks();

			HandleLevelUp();
			Manager<AudioManager>.Instance.Play("levelup");
		}
	}

	/// <summary>
	/// Returns the index of the first level whose cumulative requirement exceeds _xp, or data.Count
	/// when _xp covers them all; 250 XP with RequiredXP 100, 200, 300 gives 1.
	/// </summary>
	public int GetLevelFromXP(int _xp) {
		int index = 0;
		int previousXP = 0;
		int requiredXP = 0;

		for(; index < data.Count; index++) {
			previousXP = requiredXP;
			requiredXP += data[index].RequiredXP;

			if(_xp < requiredXP) {
				break;
			}
		}

		return index;
	}

	/// <summary>
	/// Adds onto the current previousXP and requiredXP, so it relies on both starting at zero;
	/// stops at the first incomplete level or at the last entry.
	/// </summary>
	public void SetLevel() {
		for(int i = 0; i < data.Count; i++) {
			level = i;
			previousXP = requiredXP;
			requiredXP += data[i].RequiredXP;

			if(!LevelComplete) {
				break;
			}
		}
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateLevel();
		Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateBar(0);
	}

	public void HandleRewards(LevelData _level) {
		_level.Reward.HandleReward(false);
		Manager<EventManager>.Instance.HandleLevelUp();
	}

	protected override void SetData() {
		xp = HandleData.StringToInt(0, Manager<LevelManager>.saveData.Get("XP"));
		SetLevel();
	}

	public override void GetData(Hashtable data) {
		Manager<LevelManager>.saveData.Set("XP", xp);
		base.GetData(data);
	}
}
