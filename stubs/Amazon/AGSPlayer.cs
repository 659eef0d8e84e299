// Stand-in for AGSPlayer (Amazon GameCircle plug-in): a GameCircle player.
public class AGSPlayer {
	public string playerId { get; private set; }

	public string alias { get; private set; }

	public string avatarUrl { get; private set; }
}
