// Stand-in for GameAnalyticsSDK.GameAnalytics (the GameAnalytics plug-in): analytics; it takes the events and sends nothing.
namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		static readonly Settings settings = new Settings();

		public static Settings SettingsGA {
			get { return settings; }
		}

		/// <summary>
		/// Empty bodies: nothing is sent, unlike the GameAnalytics SDK, which sends events to its
		/// servers.
		/// </summary>
		public static void NewDesignEvent(string eventName) {
		}

		public static void NewDesignEvent(string eventName, float eventValue) {
		}

		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) {
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) {
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) {
		}

		public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message) {
		}

		public static void SetGender(GA_Setup.GAGender gender) {
		}
	}
}
