// Stand-in for Facebook.Unity.FacebookDelegate (Facebook SDK for Unity): the callback that receives an SDK result.
namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
