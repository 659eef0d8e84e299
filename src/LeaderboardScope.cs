/*
 * Leaderboard scopes: global all-time, weekly or daily, or friends all-time.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public enum LeaderboardScope {
	GlobalAllTime = 0,
	GlobalWeek,
	GlobalDay,
	FriendsAllTime
}
