// Stand-in for GameAnalyticsSDK.GA_Resource (the GameAnalytics plug-in): resource events.
namespace GameAnalyticsSDK {
	public static class GA_Resource {
		/// <summary>
		/// Source: the player gains the resource; Sink: the player spends it.
		/// </summary>
		public enum GAResourceFlowType {
			GAResourceFlowTypeSource,
			GAResourceFlowTypeSink
		}
	}
}
