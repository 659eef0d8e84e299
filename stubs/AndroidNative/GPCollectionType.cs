// Stand-in for GPCollectionType (Stan's Assets Android Native plug-in): whose scores a leaderboard lists.
public enum GPCollectionType {
	GLOBAL
}
