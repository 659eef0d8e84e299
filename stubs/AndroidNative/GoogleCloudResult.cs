// Stand-in for GoogleCloudResult (Stan's Assets Android Native plug-in): the status of a Google cloud save slot request.
public class GoogleCloudResult : GooglePlayResult {
	public GoogleCloudResult(int response, string message, int stateKey) : base(response, message) {
		this.stateKey = stateKey;
	}

	public int stateKey { get; private set; }

	/// <summary>
	/// The slot's data and, on a conflict, the version to resolve against; only a signed-in load fills them.
	/// </summary>
	public byte[] stateData { get; private set; }

	public string resolvedVersion { get; private set; }
}
