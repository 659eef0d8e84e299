// Stand-in for GoogleCloudManager (Stan's Assets Android Native plug-in): Google cloud save slots; nobody is signed in, so no slot loads and writes fail.
using System;
using System.Collections.Generic;

public class GoogleCloudManager : SA_Singleton<GoogleCloudManager> {
	const string SignInRequired = "Sign in required.";

	#region Events
	public static Action<GoogleCloudResult> ActionAllStatesLoaded = delegate { };
	public static Action<GoogleCloudResult> ActionStateLoaded = delegate { };
	public static Action<GoogleCloudResult> ActionStateResolved = delegate { };
	public static Action<GoogleCloudResult> ActionStateUpdated = delegate { };
	public static Action<GoogleCloudResult> ActionStateConflict = delegate { };
	#endregion

	readonly Dictionary<int, byte[]> _states = new Dictionary<int, byte[]>();

	/// <summary>
	/// The loaded slots by key: none while signed out.
	/// </summary>
	public Dictionary<int, byte[]> states {
		get { return _states; }
	}

	public void updateState(int stateKey, byte[] data) {
		ActionStateUpdated(new GoogleCloudResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired, stateKey));
	}

	public void resolveState(int stateKey, byte[] resolvedData, string resolvedVersion) {
		ActionStateResolved(new GoogleCloudResult(GooglePlayResult.SIGN_IN_REQUIRED, SignInRequired, stateKey));
	}
}
