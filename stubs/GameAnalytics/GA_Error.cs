// Stand-in for GameAnalyticsSDK.GA_Error (the GameAnalytics plug-in): error events.
namespace GameAnalyticsSDK {
	public static class GA_Error {
		public enum GAErrorSeverity {
			GAErrorSeverityCritical
		}
	}
}
