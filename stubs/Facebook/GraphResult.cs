// Stand-in for Facebook.Unity.GraphResult (Facebook SDK for Unity): the reply of a Graph API call.
namespace Facebook.Unity {
	public class GraphResult : ResultBase, IGraphResult {
		public GraphResult(string rawResult, string error) : base(rawResult, error) {
		}
	}
}
