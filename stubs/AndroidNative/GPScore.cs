// Stand-in for GPScore (Stan's Assets Android Native plug-in): one leaderboard entry.
public class GPScore {
	public string playerId { get; private set; }

	public long score { get; private set; }

	public int rank { get; private set; }

	public GPBoardTimeSpan timeSpan { get; private set; }

	public GPCollectionType collection { get; private set; }
}
