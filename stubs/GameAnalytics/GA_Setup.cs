// Stand-in for GameAnalyticsSDK.GA_Setup (the GameAnalytics plug-in): player details for analytics.
namespace GameAnalyticsSDK {
	public static class GA_Setup {
		public enum GAGender {
			male,
			female
		}
	}
}
