// Stand-in for Facebook.Unity.HttpMethod (Facebook SDK for Unity): the verb of a Graph API call.
namespace Facebook.Unity {
	public enum HttpMethod {
		GET,
		POST,
		DELETE
	}
}
