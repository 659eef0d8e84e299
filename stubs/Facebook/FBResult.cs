// Stand-in for FBResult (older Facebook SDK for Unity, global namespace): the text of an SDK reply.
public class FBResult {
	public string Text { get; private set; }
}
