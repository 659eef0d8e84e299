// Stand-in for the Unity player loop (Unity engine): the one static entry point that the Host and the tests call to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		private class Invocation {
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Set by Application.Quit; the Host stops running frames when it is set.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Empties the scene and the clock, as a fresh start of the player.</summary>
		public static void Reset() {
			GameObject.ClearScene();
			coroutines.Clear();
			invocations.Clear();
			pendingDestroys.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Resources.Reset();
			QuitRequested = false;
			PlayerPrefs.Reload();
		}

		/// <summary>One frame: Start, Update, Invoke, coroutines, LateUpdate, the trigger messages, then the destroys that are due and the end of this frame's input.</summary>
		public static void Frame() {
			List<MonoBehaviour> behaviours = Behaviours();
			foreach(MonoBehaviour mb in behaviours) {
				if(!mb.started && Runs(mb)) {
					mb.started = true;
					object result = Call(mb, "Start", null);
					if(result is IEnumerator routine) {
						StartCoroutine(mb, routine);
					}
				}
			}
			foreach(MonoBehaviour mb in behaviours) {
				if(mb.started && Runs(mb)) {
					Call(mb, "Update", null);
				}
			}
			foreach(Invocation inv in invocations.ToList()) {
				if(inv.time <= Time.time && invocations.Contains(inv)) {
					if(inv.repeatRate < 0f) {
						invocations.Remove(inv);
					} else {
						inv.time += Math.Max(inv.repeatRate, Time.deltaTime);
					}
					if(!inv.owner.destroyed) {
						Call(inv.owner, inv.methodName, null);
					}
				}
			}
			foreach(Coroutine c in coroutines.ToList()) {
				if(!c.done && Ready(c)) {
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach(MonoBehaviour mb in behaviours) {
				if(mb.started && Runs(mb)) {
					Call(mb, "LateUpdate", null);
				}
			}
			// No FixedUpdate is ever called, and physics with its trigger messages runs after
			// LateUpdate, whereas Unity runs FixedUpdate and its physics step, with the trigger
			// messages, before Update.
			Physics.Step();
			foreach(KeyValuePair<Object, float> due in pendingDestroys.Where(d => d.Value <= Time.time).ToList()) {
				pendingDestroys.Remove(due);
				Object.DestroyImmediate(due.Key);
			}
			Input.EndFrame();
			Time.Advance();
		}

		/// <summary>Every object of the scene, for the Host's view of the screen.</summary>
		public static List<GameObject> SceneObjects() {
			return GameObject.SceneObjects();
		}

		public static void RunFrames(int count) {
			for(int i = 0; i < count && !QuitRequested; i++) {
				Frame();
			}
		}

		/// <summary>What the player does on quit: OnApplicationQuit on every script, then the prefs are written.</summary>
		public static void Quit() {
			if(QuitRequested) {
				return;
			}
			QuitRequested = true;
			foreach(MonoBehaviour mb in Behaviours()) {
				CallMessage(mb, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		private static List<MonoBehaviour> Behaviours() {
			return GameObject.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
		}

		private static bool Runs(MonoBehaviour mb) {
			return !mb.destroyed && mb.enabled && mb.gameObject != null && mb.gameObject.activeInHierarchy;
		}

		internal static void DestroyLater(Object obj, float time) {
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		#region Reflection
		private static MethodInfo Find(Type type, string name, int parameters) {
			if(!methods.TryGetValue((type, name + parameters), out MethodInfo found)) {
				for(Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				}
				methods[(type, name + parameters)] = found;
			}
			return found;
		}

		/// <summary>Calls a method by name with no argument or one; returns what it returns.</summary>
		internal static object Call(MonoBehaviour target, string name, object value) {
			MethodInfo method = (value != null ? Find(target.GetType(), name, 1) : null) ?? Find(target.GetType(), name, 0) ?? Find(target.GetType(), name, 1);
			if(method == null) {
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			try {
				return method.Invoke(target, args);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool CallMessage(MonoBehaviour target, string name, object value = null) {
			if(Find(target.GetType(), name, 0) == null && Find(target.GetType(), name, 1) == null) {
				return false;
			}
			object result = Call(target, name, value);
			if(result is IEnumerator routine) {
				StartCoroutine(target, routine);
			}
			return true;
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null) {
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		private static bool Ready(Coroutine c) {
			switch(c.waitingFor) {
				case float until:
					return Time.time >= until;
				case Coroutine inner:
					return inner.done;
				case WWW www:
					return www.isDone;
				default:
					return true;
			}
		}

		/// <summary>Runs the routine to its next yield; a yielded routine runs inside it until it ends.</summary>
		private static void Step(Coroutine c) {
			c.waitingFor = null;
			while(c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch(Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if(c.done) {
					return;
				}
				if(!more) {
					c.stack.Pop();
					continue;
				}
				object current = top.Current;
				c.waitingFor = null;
				if(current is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				if(current is WaitForSeconds wait) {
					c.waitingFor = Time.time + wait.seconds;
				} else if(current is Coroutine || current is WWW) {
					c.waitingFor = current;
				}
				if(Ready(c) && c.waitingFor != null && !(current is WaitForSeconds)) {
					continue;
				}
				return;
			}
			c.done = true;
		}

		internal static void StopCoroutine(MonoBehaviour owner, object routine) {
			foreach(Coroutine c in coroutines.Where(c => c.owner == owner && (c == routine || c.routine == routine || (routine is string s && c.methodName == s)))) {
				c.done = true;
			}
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach(Coroutine c in coroutines.Where(c => c.owner == owner)) {
				c.done = true;
			}
		}
		#endregion

		#region Invoke
		internal static void Invoke(MonoBehaviour owner, string methodName, float delay, float repeatRate) {
			invocations.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
		}
		#endregion
	}
}
