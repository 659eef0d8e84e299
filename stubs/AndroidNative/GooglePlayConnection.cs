// Stand-in for GooglePlayConnection (Stan's Assets Android Native plug-in): Google Play Games sign-in, which never succeeds here.
using System;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public static Action ActionPlayerConnected = delegate { };

	static GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state {
		get { return _state; }
	}

	/// <summary>
	/// The sign-in is cancelled, so the player stays disconnected and ActionPlayerConnected never fires.
	/// </summary>
	public void connect() {
		UnityEngine.Debug.Log("[GooglePlayConnection] sign-in cancelled: not signed in to Google Play Games");
		_state = GPConnectionState.STATE_DISCONNECTED;
	}

	public void disconnect() {
		_state = GPConnectionState.STATE_DISCONNECTED;
	}
}
