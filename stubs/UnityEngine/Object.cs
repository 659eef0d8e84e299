// Stand-in for UnityEngine.Object (Unity engine): names, the destroyed-equals-null rule, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		private static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if(IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		#region Destroy
		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		/// <summary>Destroys at the end of the frame, or after t seconds on the stand-in clock.</summary>
		public static void Destroy(Object obj, float t) {
			if(!IsNull(obj)) {
				Engine.DestroyLater(obj, Time.time + t);
			}
		}

		public static void DestroyImmediate(Object obj) {
			if(IsNull(obj)) {
				return;
			}
			if(obj is GameObject go) {
				go.DestroyNow();
			} else if(obj is Component c) {
				c.gameObject.RemoveComponent(c);
			} else {
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object obj) {
		}
		#endregion

		#region Find
		public static Object FindObjectOfType(Type type) {
			foreach(GameObject go in GameObject.SceneObjects()) {
				if(go.activeInHierarchy) {
					Component c = go.GetComponent(type);
					if(c != null) {
						return c;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectOfType(typeof(T)) as T;
		}
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original) {
			return Instantiate(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Instantiate((Object)original, null);
		}

		/// <summary>
		/// A copy of a game object with its children and components; fields that point into the
		/// copied hierarchy point at the copies, as Unity's serializer does.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent) {
			if(original is Component comp) {
				GameObject copied = (GameObject)Instantiate(comp.gameObject, parent);
				return copied.GetComponent(comp.GetType());
			}
			if(!(original is GameObject source)) {
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = source.CopyTree(map);
			root.name = source.name + "(Clone)";
			foreach(Object copy in map.Values) {
				if(copy is Component c && !(c is Transform)) {
					RemapFields(c, map);
				}
			}
			root.transform.SetParent(parent, false);
			root.EnterScene();
			return root;
		}

		internal Object ShallowCopy() {
			return (Object)MemberwiseClone();
		}

		private static void RemapFields(object target, Dictionary<Object, Object> map) {
			for(Type type = target.GetType(); type != null && type != typeof(Component); type = type.BaseType) {
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(target);
					object remapped = Remap(value, map);
					if(!ReferenceEquals(value, remapped)) {
						field.SetValue(target, remapped);
					}
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			if(value is Object o) {
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if(value is Array array && !(value is string)) {
				Array copy = (Array)array.Clone();
				for(int i = 0; i < copy.Length; i++) {
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if(value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) {
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
		#endregion
	}
}
