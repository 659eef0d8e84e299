/*
 * Keeps the player's best local record per collectable, sends scores to Google Play leaderboards
 * and routes the results back into the UI. A request made before leaderboard data is loaded starts
 * a connect-or-load and is parked in postponedAction, which OnLeaderBoardsLoaded replays once on
 * success. A submitted score leads to OnScoreSubmited, then a weekly top-scores load, then
 * OnScoreReceived, which hands the list to an open CollectableCaughtPopup; a rank query goes
 * through OnScoreReceived too and writes the rank into the stored label. lastLeaderBoardId and
 * currentLabel carry state from each request to these callbacks.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using UnityEngine.EventSystems;
using Parse;

public class LeaderboardManager : Manager<LeaderboardManager> {
	/// <summary>
	/// Best value per record key of the form '&lt;type&gt;_&lt;id&gt;', such as 'Shell_x'; only
	/// keys starting with Fish_, Bug_ or Shell_ are restored from save data.
	/// </summary>
	private Dictionary<string, float> localRecords = new Dictionary<string, float>();

	/// <summary>
	/// Single pending request to rerun after leaderboards load; a newer deferred request replaces
	/// an older one, and it stays parked if loading fails.
	/// </summary>
	private System.Action<LeaderboardManager> postponedAction;

	/// <summary>
	/// Google Play id whose scores the next OnScoreReceived reads; set by OnScoreSubmited,
	/// GetLeaderboardScore or the LastLeaderBoardId setter.
	/// </summary>
	private string lastLeaderBoardId;
	private GPLeaderBoard loadedLeaderBoard;
	/// <summary>
	/// Label that receives the player's rank when the daily-challenge board's scores arrive; set by
	/// GetLeaderboardScore.
	/// </summary>
	private UILabel currentLabel;

	/// <summary>
	/// Maps keys built as 'leaderboard_' plus a lower-cased collectable name to Google Play ids;
	/// GetGoogleLBID looks keys up here, and OnScoreReceived compares against the daily-challenge
	/// entry to choose its branch.
	/// </summary>
	private Dictionary<string, string> googleLeaderboards = new Dictionary<string, string>() {
		{ "app_id", "YOUR_APP_ID" },
		{ "achievement_level_1", "YOUR_ACHIEVEMENT_ID_1" },
		{ "achievement_level_2", "YOUR_ACHIEVEMENT_ID_2" },
		{ "achievement_level_3", "YOUR_ACHIEVEMENT_ID_3" },
		{ "achievement_level_4", "YOUR_ACHIEVEMENT_ID_4" },
		{ "achievement_level_5", "YOUR_ACHIEVEMENT_ID_5" },

		{ "leaderboard_banner_fish", "YOUR_LEADERBOARD_ID_01" },
		{ "leaderboard_bicolor_angel_fish", "YOUR_LEADERBOARD_ID_02" },
		{ "leaderboard_black_white_wrasse", "YOUR_LEADERBOARD_ID_03" },
		{ "leaderboard_blue_flying_squid", "YOUR_LEADERBOARD_ID_04" },
		{ "leaderboard_blue_striped_box_fish", "YOUR_LEADERBOARD_ID_05" },
		{ "leaderboard_bullethead_parrotfish", "YOUR_LEADERBOARD_ID_06" },
		{ "leaderboard_purple_queen", "YOUR_LEADERBOARD_ID_07" },
		{ "leaderboard_rainbow_trout", "YOUR_LEADERBOARD_ID_08" },
		{ "leaderboard_coris_wrasse", "YOUR_LEADERBOARD_ID_09" },
		{ "leaderboard_red_slate_pencil_sea_urchin", "YOUR_LEADERBOARD_ID_10" },
		{ "leaderboard_red_walking_crab", "YOUR_LEADERBOARD_ID_11" },
		{ "leaderboard_spotted_eagle_ray", "YOUR_LEADERBOARD_ID_12" },
		{ "leaderboard_stripe_snapper", "YOUR_LEADERBOARD_ID_13" },
		{ "leaderboard_yellow_trumpet_fish", "YOUR_LEADERBOARD_ID_14" },
		{ "leaderboard_zebra_moray_eel", "YOUR_LEADERBOARD_ID_15" },

		{ "leaderboard_ant_black", "YOUR_LEADERBOARD_ID_16" },
		{ "leaderboard_ant_blue", "YOUR_LEADERBOARD_ID_17" },
		{ "leaderboard_ant_blue_wings", "YOUR_LEADERBOARD_ID_18" },
		{ "leaderboard_ant_red", "YOUR_LEADERBOARD_ID_19" },
		{ "leaderboard_bee_blue_banded", "YOUR_LEADERBOARD_ID_20" },
		{ "leaderboard_bee_green_sweat", "YOUR_LEADERBOARD_ID_21" },
		{ "leaderboard_bee_honey", "YOUR_LEADERBOARD_ID_22" },
		{ "leaderboard_bee_red_tail", "YOUR_LEADERBOARD_ID_23" },
		{ "leaderboard_beetle_bean_leaf", "YOUR_LEADERBOARD_ID_24" },
		{ "leaderboard_beetle_black_ground", "YOUR_LEADERBOARD_ID_25" },
		{ "leaderboard_beetle_dogbane_leaf", "YOUR_LEADERBOARD_ID_26" },
		{ "leaderboard_beetle_elderberry", "YOUR_LEADERBOARD_ID_27" },
		{ "leaderboard_beetle_green_tiger", "YOUR_LEADERBOARD_ID_28" },
		{ "leaderboard_beetle_large_dot_leaf", "YOUR_LEADERBOARD_ID_29" },
		{ "leaderboard_beetle_lily_leaf", "YOUR_LEADERBOARD_ID_30" },
		{ "leaderboard_beetle_rhinoceros", "YOUR_LEADERBOARD_ID_31" },
		{ "leaderboard_beetle_spotted_sun", "YOUR_LEADERBOARD_ID_32" },
		{ "leaderboard_butterfly_bird_wing", "YOUR_LEADERBOARD_ID_33" },
		{ "leaderboard_butterfly_blue_moon", "YOUR_LEADERBOARD_ID_34" },
		{ "leaderboard_butterfly_blue_morpho", "YOUR_LEADERBOARD_ID_35" },
		{ "leaderboard_butterfly_bog_copper", "YOUR_LEADERBOARD_ID_36" },
		{ "leaderboard_butterfly_common_brown", "YOUR_LEADERBOARD_ID_37" },
		{ "leaderboard_butterfly_emerald", "YOUR_LEADERBOARD_ID_38" },
		{ "leaderboard_butterfly_metal_mark", "YOUR_LEADERBOARD_ID_39" },
		{ "leaderboard_butterfly_orange_tip", "YOUR_LEADERBOARD_ID_40" },
		{ "leaderboard_butterfly_red_helicon", "YOUR_LEADERBOARD_ID_41" },
		{ "leaderboard_butterfly_white_monarch", "YOUR_LEADERBOARD_ID_42" },
		{ "leaderboard_dragonfly_blue_percher", "YOUR_LEADERBOARD_ID_43" },
		{ "leaderboard_dragonfly_crimson_darter", "YOUR_LEADERBOARD_ID_44" },
		{ "leaderboard_dragonfly_green", "YOUR_LEADERBOARD_ID_45" },
		{ "leaderboard_dragonfly_variegated_flutterer", "YOUR_LEADERBOARD_ID_46" },
		{ "leaderboard_wasp_fig", "YOUR_LEADERBOARD_ID_47" },

		{ "leaderboard_old_shoe", "YOUR_LEADERBOARD_ID_48" },
		{ "leaderboard_tuna_can", "YOUR_LEADERBOARD_ID_49" },
		{ "leaderboard_old_tire", "YOUR_LEADERBOARD_ID_50" },
		{ "leaderboard_banana_peel", "YOUR_LEADERBOARD_ID_51" },
		{ "leaderboard_shells", "YOUR_LEADERBOARD_ID_52" },
		{ "leaderboard_bicolor_goatfish", "YOUR_LEADERBOARD_ID_53" },
		{ "leaderboard_blue_moonfish", "YOUR_LEADERBOARD_ID_54" },
		{ "leaderboard_blue_needlefish", "YOUR_LEADERBOARD_ID_55" },
		{ "leaderboard_grey_moonfish", "YOUR_LEADERBOARD_ID_56" },
		{ "leaderboard_harlequin_sweetlips", "YOUR_LEADERBOARD_ID_57" },
		{ "leaderboard_picasso_triggerfish", "YOUR_LEADERBOARD_ID_58" },
		{ "leaderboard_pinktail_triggerfish", "YOUR_LEADERBOARD_ID_59" },
		{ "leaderboard_redfin_tuna", "YOUR_LEADERBOARD_ID_60" },
		{ "leaderboard_red_flying_squid", "YOUR_LEADERBOARD_ID_61" },
		{ "leaderboard_red_lionfish", "YOUR_LEADERBOARD_ID_62" },
		{ "leaderboard_saddleback_grouper", "YOUR_LEADERBOARD_ID_63" },
		{ "leaderboard_sockeye_salmon", "YOUR_LEADERBOARD_ID_64" },
		{ "leaderboard_twobarred_goatfish", "YOUR_LEADERBOARD_ID_65" },
		{ "leaderboard_yellow_boxfish", "YOUR_LEADERBOARD_ID_66" },
		{ "leaderboard_yellowfin_tuna", "YOUR_LEADERBOARD_ID_67" },
		{ "leaderboard_yellow_pufferfish", "YOUR_LEADERBOARD_ID_68" },
		{ "leaderboard_zebra_pencil_sea_urchin", "YOUR_LEADERBOARD_ID_69" },

		{ "leaderboard_daily_challenges_highscores", "YOUR_LEADERBOARD_ID_70" }
	};

	public string LastLeaderBoardId {
		set {
			lastLeaderBoardId = value;
		}
	}

	/// <summary>
	/// Subscribes to the Google Play events, so it must run before any request for the load, submit
	/// and score callbacks to reach this manager.
	/// </summary>
	public override void Initialize() {
		base.Initialize();
		GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		GooglePlayManager.ActionScoreRequestReceived += OnScoreReceived;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
	}

	/// <summary>
	/// Does nothing outside the Google Play build. When not connected it only connects; the load
	/// then happens in OnPlayerConnected.
	/// </summary>
	public void LoadLeaderboards() {
		if(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay) {
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Debug.Log("[Initialize] Loading leaderboards...");
				GooglePlayManager.instance.LoadLeaderBoards();
			} else {
				GooglePlayConnection.instance.connect();
			}
		}
	}

	private void OnPlayerConnected() {
		GooglePlayManager.instance.LoadLeaderBoards();
		Debug.Log("[OnPlayerConnected] Loading leaderboards...");
	}

	/// <summary>
	/// Replays the parked request only when loading succeeded, then clears it so it fires once. The
	/// replay passes isPostponed as true, so it cannot park itself again.
	/// </summary>
	void OnLeaderBoardsLoaded(GooglePlayResult result) {
		if(result.isSuccess && postponedAction != null) {
			postponedAction(this);
			postponedAction = null;
		}

		Debug.Log("OnLeaderBoardsLoaded - " + result.isSuccess);
	}

	/// <summary>
	/// On success remembers the board and requests its weekly global top 10, whose arrival triggers
	/// OnScoreReceived. On failure an open CollectableCaughtPopup is given the error message.
	/// </summary>
	void OnScoreSubmited(GP_GamesResult result) {
		if(result.isSuccess) {
			lastLeaderBoardId = result.leaderboardId;
			Debug.Log("[OnScoreSubmited] " + result.leaderboardId);
			GooglePlayManager.instance.LoadTopScores(result.leaderboardId, GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL, 10);
		} else if(Manager<MenuManager>.Instance.Popups.Current != null && Manager<MenuManager>.Instance.Popups.Current is CollectableCaughtPopup) {
			((CollectableCaughtPopup)Manager<MenuManager>.Instance.Popups.Current).RetrieveScoresFailed(result.message);
		}
	}
	
	/// <summary>
	/// Reads the cached board for lastLeaderBoardId. The daily-challenge board puts the player's
	/// all-time global rank into currentLabel; any other board passes its weekly global list to an
	/// open CollectableCaughtPopup. Failures reach that popup only for boards other than the
	/// daily-challenge one.
	/// </summary>
	void OnScoreReceived(GooglePlayResult result) {
		if(result != null) {
			if(result.isSuccess) {
				Debug.Log("[OnScoreReceived] " + lastLeaderBoardId);
				loadedLeaderBoard = GooglePlayManager.instance.GetLeaderBoard(lastLeaderBoardId);
				if(loadedLeaderBoard != null) {
					if (googleLeaderboards["leaderboard_daily_challenges_highscores"] == lastLeaderBoardId) {
						GPScore currentPlayerScore = loadedLeaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
						if (currentPlayerScore != null && currentLabel != null)
						{
							currentLabel.text = currentPlayerScore.rank.ToString();
						}
					}
					else {
						List<GPScore> scores = loadedLeaderBoard.GetScoresList(GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL);
						
						if (Manager<MenuManager>.Instance.Popups.Current != null && Manager<MenuManager>.Instance.Popups.Current is CollectableCaughtPopup) {
							((CollectableCaughtPopup)Manager<MenuManager>.Instance.Popups.Current).RetrieveScoresSuccessful(scores);
						}
					}
				}
			} else {
				if (googleLeaderboards["leaderboard_daily_challenges_highscores"] != lastLeaderBoardId && Manager<MenuManager>.Instance.Popups.Current != null && Manager<MenuManager>.Instance.Popups.Current is CollectableCaughtPopup) {
					((CollectableCaughtPopup)Manager<MenuManager>.Instance.Popups.Current).RetrieveScoresFailed(result.message);
				}
			}
		}
	}

	/// <summary>
	/// Submits a score, or, if leaderboard data is not loaded yet, starts loading and parks this
	/// call to rerun through postponedAction. isPostponed marks that rerun so it does not overwrite
	/// the parked action. An id with no Google Play entry is reported to an open
	/// CollectableCaughtPopup instead of being submitted.
	/// </summary>
	public void UpdateLeaderboard(string leaderboardId, long value, bool checkScore = true, bool isPostponed = false) {
		if(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay) {
			if(!GooglePlayManager.IsLeaderboardsDataLoaded) {
				LoadLeaderboards();

				if(!isPostponed) {
					postponedAction = l => { l.UpdateLeaderboard(leaderboardId, value, checkScore, true); };
				}
			} else {
				string fullId = GetGoogleLBID(leaderboardId);
				Debug.Log("[UpdateLeaderboard] Submitting score: " + leaderboardId + " (id:" + fullId + ") to value " + value);
				if(!string.IsNullOrEmpty(fullId)) {
					GooglePlayManager.instance.SubmitScoreById(fullId, value);
				} else if(Manager<MenuManager>.Instance.Popups.Current != null && Manager<MenuManager>.Instance.Popups.Current is CollectableCaughtPopup) {
					((CollectableCaughtPopup)Manager<MenuManager>.Instance.Popups.Current).RetrieveScoresFailed("Couldn't receive Google Leaderboard ID of '" + leaderboardId + "'");
				}
			}
		}
	}

	/// <summary>
	/// True when info holds a higher score than parseObject, or when parseObject has no score yet;
	/// both values are parsed from their string form as long, so a non-numeric value throws.
	/// </summary>
	bool CheckScore(ParseObject parseObject, Dictionary<string, System.Object> info) {
		if(parseObject.ContainsKey("score")) {
			return (long.Parse(info["score"].ToString()) > long.Parse(parseObject["score"].ToString()));
		}
		return true;
	}

	/// <summary>
	/// Defers itself until leaderboards load, in the same way as UpdateLeaderboard. Otherwise it
	/// requests a one-entry, player-centred, all-time global window, and OnScoreReceived writes the
	/// rank into label.
	/// </summary>
	public void GetLeaderboardScore(UILabel label, string leaderboardId, bool isPostponed = false) {
		currentLabel = label;
		if(!GooglePlayManager.IsLeaderboardsDataLoaded) {
			LoadLeaderboards();

			if(!isPostponed) {
				postponedAction = l => { l.GetLeaderboardScore(label, leaderboardId, true); };
			}
		} else {
			lastLeaderBoardId = GetGoogleLBID(leaderboardId);
			GooglePlayManager.Instance.LoadPlayerCenteredScores(lastLeaderBoardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}
	}

	/// <summary>
	/// Strips one Fish_, Bug_ or Shell_ prefix, lower-cases the rest and prepends 'leaderboard_'.
	/// For example 'Fish_Banner_Fish' becomes 'leaderboard_banner_fish' and 'Shells' becomes
	/// 'leaderboard_shells'. Returns an empty string when the key is absent.
	/// </summary>
	public string GetGoogleLBID(string leaderboardId) {
		if (leaderboardId.StartsWith("Fish_")) {
			leaderboardId = leaderboardId.Remove(0, "Fish_".Length);
		} else if (leaderboardId.StartsWith("Bug_")) {
			leaderboardId = leaderboardId.Remove(0, "Bug_".Length);
		} else if (leaderboardId.StartsWith("Shell_")) {
			leaderboardId = leaderboardId.Remove(0, "Shell_".Length);
		}

		string identifier = "leaderboard_" + leaderboardId.ToLower();
		string foundString = googleLeaderboards.Get(identifier, string.Empty);

		if(string.IsNullOrEmpty(foundString)) {
			Debug.Log("The google id " + identifier + " not found!");
		}
		return foundString;
	}

	public void ShowLeaderboard(string leaderboardId) {
		if(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay) {
			GooglePlayManager.instance.ShowLeaderBoardById(GetGoogleLBID(leaderboardId));
		}
	}
	
	/// <summary>
	/// Prefixes id with the collectable type's enum name and keeps the larger of the stored and the
	/// new value. Shells submit the sum of all Shell_ records to the 'Shells' board; other types
	/// submit the value passed in, not the stored best. Values are scaled by 100 to a long, and
	/// Convert.ToInt64 rounds to the nearest integer rather than truncating. Always returns true.
	/// </summary>
	public bool SetLocalRecord(string id, float value, ItemCollectableData.CollectableTypes type) {
		id = string.Format("{0}_{1}", type, id);

		if(!localRecords.ContainsKey(id) || value > localRecords[id]) {
			localRecords.Set<string, float>(id, value);
		}

		switch(type) {
			case ItemCollectableData.CollectableTypes.Shell:
				// Shell records of 1.5 and 2.25 sum to 3.75, which is submitted as 375.
				float value2 = 0;
				foreach(KeyValuePair<string, float> local in localRecords) {
					if(local.Key.StartsWith("Shell_")) {
						value2 += local.Value;
					}
				}
				UpdateLeaderboard("Shells", System.Convert.ToInt64(value2 * 100), false, false);
				break;
			default:
				UpdateLeaderboard(id, System.Convert.ToInt64(value * 100), true, false);
				break;
		}

		return true;
	}

	/// <summary>
	/// Expects the full prefixed key as built by SetLocalRecord; an unknown key reads as 0.
	/// </summary>
	public float GetLocalRecord(string id) {
		return localRecords.ContainsKey(id) ? localRecords[id] : 0;
	}

	/// <summary>
	/// Rebuilds localRecords from the loaded table, skipping any key without a collectable prefix.
	/// </summary>
	protected override void SetData() {
		foreach(DictionaryEntry entry in Manager<LeaderboardManager>.saveData) {
			string key = entry.Key.ToString();
			if(key.StartsWith("Fish_") || key.StartsWith("Bug_") || key.StartsWith("Shell_")) {
				localRecords.Set<string, float>(key, HandleData.StringToFloat(0, entry.Value.ToString()));
			}
		}
	}

	/// <summary>
	/// Clears the static table and refills it with the current records before the base class stores
	/// it under the class name, so no stale keys are carried into the save.
	/// </summary>
	public override void GetData(Hashtable data) {
		Manager<LeaderboardManager>.saveData.Clear();
		foreach(KeyValuePair<string, float> local in localRecords) {
			Manager<LeaderboardManager>.saveData.Set(local.Key, local.Value);
		}

		base.GetData(data);
	}
}
