// Stand-in for Facebook.Unity.IGraphResult (Facebook SDK for Unity): the reply of a Graph API call.
namespace Facebook.Unity {
	public interface IGraphResult : IResult {
	}
}
