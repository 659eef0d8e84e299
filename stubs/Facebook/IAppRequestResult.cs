// Stand-in for Facebook.Unity.IAppRequestResult (Facebook SDK for Unity): the reply of an app request dialog.
namespace Facebook.Unity {
	public interface IAppRequestResult : IResult {
	}
}
