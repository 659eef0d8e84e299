// Stand-in for UnityEngine.AsyncOperation (Unity engine): background work of the player; here it is done at once.
namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		public bool isDone {
			get { return true; }
		}
	}
}
