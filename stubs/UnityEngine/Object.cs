// Stand-in for UnityEngine.Object (Unity engine): names, the destroyed-equals-null rule, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string objectName;
		internal bool destroyed;

		/// <summary>
		/// Readable here even after the object is destroyed, where Unity throws a
		/// MissingReferenceException.
		/// </summary>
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

		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)", where Unity writes the
		/// namespace-qualified name, as "Cube (UnityEngine.GameObject)".
		/// </summary>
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

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive when a new scene
		/// is loaded.
		/// </summary>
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

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Instantiate((Object)original, parent);
		}

		/// <summary>
		/// A copy of a game object with its children and components, made as Unity's serializer makes
		/// it: each copy is a new object whose serialized fields (public or [SerializeField]; the
		/// stand-ins' own fields all) take the original's values, nested [Serializable] objects, arrays
		/// and lists copied deeply; references into the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent) {
			// A null original fails at GetType below with a NullReferenceException, where Unity
			// throws an ArgumentException; and for a component this returns the copy's first
			// component of that type, where Unity returns the copy of the very component passed.
			if(original is Component comp) {
				GameObject copied = (GameObject)Instantiate(comp.gameObject, parent);
				return copied.GetComponent(comp.GetType());
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if(!(original is GameObject source)) {
				Object o = (Object)Create(original.GetType());
				CopyFields(original, o, map, 0);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject root = source.CopyTree(map);
			root.name = source.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component c && !(c is Transform)) {
					CopyFields(c, pair.Value, map, 0);
					((Component)pair.Value).ResetForCopy();
				}
			}
			root.transform.SetParent(parent, false);
			root.EnterScene();
			return root;
		}

		internal static object Create(Type type) {
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		private static readonly object skip = new object();

		private static bool Serialized(FieldInfo field) {
			return !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
		}

		/// <summary>
		/// What Unity's serializer gives a new script or asset: serialized fields of the game's own
		/// types that are null hold an empty string, array or list, or a new [Serializable] object.
		/// </summary>
		internal static void FillSerialized(object target, int depth) {
			for(Type type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType) {
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type t = field.FieldType;
					if(!Serialized(field) || field.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) {
						continue;
					}
					if(t == typeof(string)) {
						field.SetValue(target, "");
					} else if(t.IsArray) {
						field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					} else if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
						field.SetValue(target, Activator.CreateInstance(t));
					} else if(t.IsClass && !t.IsAbstract && t.IsSerializable && depth < 7) {
						object value = Create(t);
						FillSerialized(value, depth + 1);
						field.SetValue(target, value);
					}
				}
			}
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth) {
			for(Type type = source.GetType(); type != null && type != typeof(Object) && type != typeof(Component); type = type.BaseType) {
				bool standIn = type.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(standIn || Serialized(field)) {
						object value = Copy(field.GetValue(source), map, depth, standIn);
						if(value != skip) {
							field.SetValue(target, value);
						}
					}
				}
			}
		}

		private static object Copy(object value, Dictionary<Object, Object> map, int depth, bool standIn) {
			if(value == null || value is string || value.GetType().IsValueType) {
				return value;
			}
			if(value is Object o) {
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if(value is Array array) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for(int i = 0; i < copy.Length; i++) {
					copy.SetValue(Copy(array.GetValue(i), map, depth, standIn), i);
				}
				return copy;
			}
			if(value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value) {
					copy.Add(Copy(item, map, depth, standIn));
				}
				return copy;
			}
			// Copies by the value's own runtime type, where Unity's serializer goes by the field's
			// declared type and drops the data of a subclass.
			if((value.GetType().IsSerializable || value.GetType().Assembly == typeof(Object).Assembly) && !(value is Delegate) && !(value is IDictionary) && depth < 10) {
				object copy = Create(value.GetType());
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return standIn ? value : skip;
		}
		#endregion
	}
}
