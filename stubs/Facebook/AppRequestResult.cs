// Stand-in for Facebook.Unity.AppRequestResult (Facebook SDK for Unity): the reply of an app request dialog.
namespace Facebook.Unity {
	public class AppRequestResult : ResultBase, IAppRequestResult {
		public AppRequestResult(string rawResult, string error) : base(rawResult, error) {
		}
	}
}
