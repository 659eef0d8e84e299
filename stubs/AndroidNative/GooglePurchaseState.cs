// Stand-in for GooglePurchaseState (Stan's Assets Android Native plug-in): the state of a Google Play purchase.
public enum GooglePurchaseState {
	PURCHASED,
	CANCELED,
	REFUNDED
}
