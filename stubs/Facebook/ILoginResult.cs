// Stand-in for Facebook.Unity.ILoginResult (Facebook SDK for Unity): the reply of a login dialog.
namespace Facebook.Unity {
	public interface ILoginResult : IResult {
	}
}
