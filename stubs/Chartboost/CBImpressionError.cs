// Stand-in for ChartboostSDK.CBImpressionError (the Chartboost ads plug-in): why an ad did not load.
namespace ChartboostSDK {
	public enum CBImpressionError {
		NoAdFound
	}
}
