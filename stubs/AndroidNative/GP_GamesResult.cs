// Stand-in for GP_GamesResult (Stan's Assets Android Native plug-in): the status of a leaderboard request, with its board.
public class GP_GamesResult : GooglePlayResult {
	public GP_GamesResult(int response, string message, string leaderboardId) : base(response, message) {
		this.leaderboardId = leaderboardId;
	}

	public string leaderboardId { get; private set; }
}
