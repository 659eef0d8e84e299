// Stand-in for Facebook.Unity.LoginResult (Facebook SDK for Unity): the reply of a login dialog.
namespace Facebook.Unity {
	public class LoginResult : ResultBase, ILoginResult {
		public LoginResult(string rawResult, string error) : base(rawResult, error) {
		}
	}
}
