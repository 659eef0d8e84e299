// Stand-in for GPLeaderBoard (Stan's Assets Android Native plug-in): the loaded scores of one leaderboard.
using System.Collections.Generic;

public class GPLeaderBoard {
	readonly List<GPScore> scores = new List<GPScore>();

	public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		return scores.FindAll(s => s.timeSpan == timeSpan && s.collection == collection);
	}

	/// <summary>
	/// The signed-in player's entry, or null when nobody is signed in or the player has no score.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) {
		GooglePlayerTemplate player = GooglePlayManager.instance.player;
		return player == null ? null : GetScoresList(timeSpan, collection).Find(s => s.playerId == player.playerId);
	}
}
