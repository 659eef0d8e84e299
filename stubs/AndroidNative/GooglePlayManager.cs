// Stand-in for GooglePlayManager (Stan's Assets Android Native plug-in): Google Play Games leaderboards; nobody is signed in, so every request fails.
using System;

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	const string SignInRequired = "Sign in required.";

	#region Events
	public static Action<GooglePlayResult> ActionLeaderboardsLoaded = delegate { };
	public static Action<GooglePlayResult> ActionScoreRequestReceived = delegate { };
	public static Action<GP_GamesResult> ActionScoreSubmited = delegate { };
	public static Action<GooglePlayerTemplate> ActionPlayerReceived = delegate { };
	#endregion

	/// <summary>
	/// Boards only load for a signed-in player.
	/// </summary>
	public static bool IsLeaderboardsDataLoaded {
		get { return false; }
	}

	/// <summary>
	/// The signed-in account and player: none.
	/// </summary>
	public string currentAccount {
		get { return null; }
	}

	public GooglePlayerTemplate player {
		get { return null; }
	}

	public void LoadLeaderBoards() {
		ActionLeaderboardsLoaded(new GooglePlayResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired));
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults) {
		ActionScoreRequestReceived(new GooglePlayResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired));
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults) {
		ActionScoreRequestReceived(new GooglePlayResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired));
	}

	public void SubmitScoreById(string leaderboardId, long score) {
		ActionScoreSubmited(new GP_GamesResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired, leaderboardId));
	}

	/// <summary>
	/// The leaderboard screen needs a signed-in player, so nothing opens.
	/// </summary>
	public void ShowLeaderBoardById(string leaderboardId) {
	}

	/// <summary>
	/// No board or player data has been loaded, so there is nothing to find.
	/// </summary>
	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		return null;
	}

	public GooglePlayerTemplate GetPlayerById(string playerId) {
		return null;
	}
}
