// Stand-in for UnityEngine.Advertisements.ShowOptions (the Unity Ads plug-in): how an ad is shown and who hears how it ended.
using System;

namespace UnityEngine.Advertisements {
	public class ShowOptions {
		public bool pause { get; set; }

		public Action<ShowResult> resultCallback { get; set; }
	}
}
