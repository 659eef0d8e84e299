// Stand-in for GPBoardTimeSpan (Stan's Assets Android Native plug-in): the period a leaderboard covers.
public enum GPBoardTimeSpan {
	WEEK,
	ALL_TIME
}
