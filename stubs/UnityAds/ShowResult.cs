// Stand-in for UnityEngine.Advertisements.ShowResult (the Unity Ads plug-in): how a shown ad ended.
namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}
}
