// Stand-in for UnityEngine.GameObject (Unity engine): active state, components, Find, SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		private static readonly List<GameObject> scene = new List<GameObject>();
		private readonly List<Component> components = new List<Component>();
		private bool selfActive = true;
		internal bool inScene;

		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in the
		/// project's tag list is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			AddComponentInternal(new Transform());
			inScene = !Resources.Loading;
			if(inScene) {
				scene.Add(this);
			}
		}

		private GameObject(string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		internal static List<GameObject> SceneObjects() {
			return scene.ToList();
		}

		internal static void ClearScene() {
			foreach(GameObject go in scene.ToList()) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			scene.Clear();
		}

		#region Active
		public bool activeSelf {
			get { return selfActive; }
		}

		public bool activeInHierarchy {
			get {
				if(!selfActive || destroyed) {
					return false;
				}
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Awake and OnEnable run on the components that become active, OnDisable on those that stop.</summary>
		public void SetActive(bool value) {
			if(value == selfActive) {
				return;
			}
			List<GameObject> before = TreeNodes().Where(g => g.activeInHierarchy).ToList();
			selfActive = value;
			if(!inScene) {
				return;
			}
			List<GameObject> after = TreeNodes().Where(g => g.activeInHierarchy).ToList();
			foreach(GameObject go in value ? after.Except(before) : before.Except(after)) {
				foreach(MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
					if(value) {
						mb.Activate();
					} else {
						mb.Deactivate();
					}
				}
			}
		}

		internal IEnumerable<GameObject> TreeNodes() {
			yield return this;
			foreach(Transform child in transform.Children.ToList()) {
				foreach(GameObject go in child.gameObject.TreeNodes()) {
					yield return go;
				}
			}
		}

		/// <summary>Puts a loaded or copied tree into the scene and wakes its active components.</summary>
		internal void EnterScene() {
			foreach(GameObject go in TreeNodes().ToList()) {
				if(!go.inScene) {
					go.inScene = true;
					scene.Add(go);
				}
			}
			if(activeInHierarchy) {
				foreach(GameObject go in TreeNodes().Where(g => g.activeInHierarchy).ToList()) {
					foreach(MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) {
						mb.Activate();
					}
				}
			}
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the components the type requires ([RequireComponent]) first, as Unity does.</summary>
		public Component AddComponent(Type type) {
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if(GetComponent(required.type) == null) {
					AddComponent(required.type);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Object.FillSerialized(c, 0);
			AddComponentInternal(c);
			if(inScene && activeInHierarchy && c is MonoBehaviour mb) {
				mb.Activate();
			}
			return c;
		}

		internal void AddComponentInternal(Component c) {
			c.owner = this;
			components.Add(c);
			if(c is Collider collider) {
				Physics.colliders.Add(collider);
			}
		}

		internal void RemoveComponent(Component c) {
			if(c is MonoBehaviour mb) {
				mb.Deactivate();
				// OnDestroy is sent here even to a script whose object never became active, while
				// Unity sends it only to objects that were active before.
				Engine.CallMessage(mb, "OnDestroy");
				Engine.StopAll(mb);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return TreeNodes().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}
		#endregion

		#region Find
		/// <summary>An active object by name, or by a path from a root ("Root/Child").</summary>
		public static GameObject Find(string name) {
			if(name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = scene.FirstOrDefault(go => go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy);
				Transform found = root == null ? null : root.transform.Find(parts[1]);
				return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
			}
			return scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the named method, public or not, on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach(MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList()) {
				received |= Engine.CallMessage(mb, methodName, value);
			}
			if(!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			BroadcastMessage(methodName, null, options);
		}

		/// <summary>
		/// The options argument is ignored, so nothing is logged when no script in the tree
		/// receives the message, while Unity logs an error in that case under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			foreach(GameObject go in TreeNodes().Where(g => g.activeInHierarchy).ToList()) {
				go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
		#endregion

		#region Copy and destroy
		internal GameObject CopyTree(Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(name, false);
			copy.selfActive = selfActive;
			copy.layer = layer;
			copy.tag = tag;
			map[this] = copy;
			foreach(Component c in components) {
				Component cc = c is Transform t ? t.CopyLocal() : (Component)Create(c.GetType());
				copy.AddComponentInternal(cc);
				map[c] = cc;
			}
			foreach(Transform child in transform.Children) {
				child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		internal void DestroyNow() {
			if(destroyed) {
				return;
			}
			foreach(Transform child in transform.Children.ToList()) {
				child.gameObject.DestroyNow();
			}
			foreach(Component c in components.ToList()) {
				if(!(c is Transform)) {
					RemoveComponent(c);
				}
			}
			transform.SetParent(null, false);
			destroyed = true;
			transform.destroyed = true;
			scene.Remove(this);
		}
		#endregion
	}
}
