// Stand-in for GameAnalyticsSDK.Setup.Settings (the GameAnalytics plug-in): the settings asset the SDK reads.
using System.Collections.Generic;

namespace GameAnalyticsSDK {
	public class Settings {
		readonly List<string> build = new List<string> { string.Empty, string.Empty };

		/// <summary>
		/// The build string of each platform set up in the settings asset: two here, the App Store one and the other store's.
		/// </summary>
		public List<string> Build {
			get { return build; }
		}
	}
}
