// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script lifecycle, coroutines and Invoke on the stand-in loop.
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		internal override void ResetForCopy() {
			awoken = false;
			started = false;
		}

		/// <summary>Awake once, then OnEnable, when the object becomes active in the scene.</summary>
		internal void Activate() {
			if(!awoken) {
				awoken = true;
				Engine.CallMessage(this, "Awake");
			}
			if(enabled && !destroyed) {
				Engine.CallMessage(this, "OnEnable");
			}
		}

		internal void Deactivate() {
			if(awoken && enabled) {
				Engine.CallMessage(this, "OnDisable");
			}
			Engine.StopAll(this);
		}

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = (IEnumerator)Engine.Call(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) {
			Engine.StopCoroutine(this, routine);
		}

		public void StopCoroutine(string methodName) {
			Engine.StopCoroutine(this, methodName);
		}

		public void StopAllCoroutines() {
			Engine.StopAll(this);
		}
		#endregion

		#region Invoke
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.Invoke(this, methodName, time, repeatRate);
		}
		#endregion
	}

	public class YieldInstruction {
	}

	/// <summary>A running routine; the loop resumes it each frame until it ends.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal object waitingFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
