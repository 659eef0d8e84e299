// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): a part of a game object.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner == null ? null : owner.transform; }
		}

		public override string name {
			get { return owner == null ? base.name : owner.name; }
			set { if(owner == null) { base.name = value; } else { owner.name = value; } }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		/// <summary>Clears what belongs to the original when a copy is made by Instantiate.</summary>
		internal virtual void ResetForCopy() {
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return owner.GetComponent(type);
		}

		public T[] GetComponentsInChildren<T>() {
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName) {
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value) {
			owner.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		private bool isEnabled = true;

		/// <summary>OnEnable and OnDisable run when the value changes on an active object.</summary>
		public bool enabled {
			get { return isEnabled; }
			set {
				if(isEnabled == value) {
					return;
				}
				isEnabled = value;
				if(this is MonoBehaviour mb && owner != null && owner.inScene && owner.activeInHierarchy) {
					Engine.CallMessage(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
