// Stand-in for GooglePlayResult (Stan's Assets Android Native plug-in): the status of a Google Play Games request.
public class GooglePlayResult {
	/// <summary>
	/// The Play Games status code: 0 is success, 4 means the player must sign in first.
	/// </summary>
	public const int SIGN_IN_REQUIRED = 4;

	public GooglePlayResult(int response, string message) {
		this.response = response;
		this.message = message;
	}

	public int response { get; private set; }

	public string message { get; private set; }

	public bool isSuccess {
		get { return response == 0; }
	}
}
