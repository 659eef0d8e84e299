using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the player's own data and settings (PlayerData, Options) and a few counters of the
/// player, and saves them as one table.
/// </summary>
public class DataManager : Manager<DataManager> {
	#region Variables
	/// <summary>
	/// The player model of the outfit and progress screens, wired in the scene (its rig is the
	/// player's).
	/// </summary>
	[SerializeField]
	private PlayerOutfitPreview playerPreview;

	private Options options = new Options();
	private PlayerData playerData;

	private int reviewAttempts;
	private int lastReviewIndex;

	private int holesDug;
	#endregion

	#region Properties
	public Options Options {
		get { return options; }
	}

	/// <summary>
	/// Made on first use, so managers initialized before this one can already read it.
	/// </summary>
	public PlayerData PlayerData {
		get {
			if(playerData == null) {
				playerData = new PlayerData(playerPreview);
			}
			return playerData;
		}
	}

	public int ReviewAttempts {
		get { return reviewAttempts; }
		set { reviewAttempts = value; }
	}

	/// <summary>
	/// The session count when the player last went to review the game.
	/// </summary>
	public int LastReviewIndex {
		get { return lastReviewIndex; }
		set { lastReviewIndex = value; }
	}

	/// <summary>
	/// Review requests: asked at most Constants.MAX_REVIEW_ATTEMPTS times, at least
	/// Constants.NUMBER_OF_SESSIONS_BEFORE_REVIEW sessions after the last time the player went to review.
	/// </summary>
	public bool CanReview {
		get { return reviewAttempts < Constants.MAX_REVIEW_ATTEMPTS && HandleData.NumberOfSessions - lastReviewIndex >= Constants.NUMBER_OF_SESSIONS_BEFORE_REVIEW; }
	}
	#endregion

	#region Functions
	/// <summary>
	/// The preview model builds its outfit on its rig once, before the outfit screens show it.
	/// </summary>
	public override void Initialize() {
		base.Initialize();

		playerPreview.InitializeBase();
	}

	public override void NewGame() {
		base.NewGame();

		PlayerData.NewGame();
	}

	/// <summary>
	/// Counts a hole dug by the player.
	/// </summary>
	public void HandleDiggingEvent(Vector3 position) {
		holesDug++;
	}
	#endregion

	#region SaveData
	protected override void SetData() {
		options.SetData(saveData.GetHashtable("Options"));
		PlayerData.SetData(saveData.GetHashtable("PlayerData"));

		reviewAttempts = HandleData.StringToInt(0, saveData.Get("ReviewAttempts"));
		lastReviewIndex = HandleData.StringToInt(0, saveData.Get("LastReviewIndex"));
		holesDug = HandleData.StringToInt(0, saveData.Get("HolesDug"));
	}

	public override void GetData(Hashtable data) {
		// Options writes itself under its class name, "Options".
		options.GetData(saveData);
		saveData.Set("PlayerData", PlayerData.GetData());

		saveData.SetIf("ReviewAttempts", reviewAttempts, reviewAttempts > 0);
		saveData.SetIf("LastReviewIndex", lastReviewIndex, lastReviewIndex > 0);
		saveData.SetIf("HolesDug", holesDug, holesDug > 0);

		base.GetData(data);
	}
	#endregion
}
