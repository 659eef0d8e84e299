// Stand-in for GPConnectionState (Stan's Assets Android Native plug-in): the Google Play Games sign-in state.
public enum GPConnectionState {
	STATE_DISCONNECTED,
	STATE_CONNECTED
}
