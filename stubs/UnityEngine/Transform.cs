// Stand-in for UnityEngine.Transform (Unity engine): the parent and child hierarchy with real position, rotation and scale math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public sealed class Transform : Component, IEnumerable {
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() {
		}

		internal List<Transform> Children {
			get { return children; }
		}

		internal Transform CopyLocal() {
			return new Transform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
		}

		#region Hierarchy
		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		/// <summary>Keeps the world position, rotation and scale when worldPositionStays is set.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if(newParent == parentTransform) {
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if(parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if(newParent != null) {
				newParent.children.Add(this);
			}
			if(worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		/// <summary>A descendant by name or path ("Child/Grandchild"), active or not.</summary>
		public Transform Find(string path) {
			Transform current = this;
			foreach(string part in path.Split('/', System.StringSplitOptions.RemoveEmptyEntries)) {
				current = current.children.Find(c => c.name == part);
				if(current == null) {
					return null;
				}
			}
			return current;
		}

		/// <summary>The older name of Find.</summary>
		public Transform FindChild(string path) {
			return Find(path);
		}

		public IEnumerator GetEnumerator() {
			return new List<Transform>(children).GetEnumerator();
		}
		#endregion

		#region Space
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get {
				if(parentTransform == null) {
					return localScale;
				}
				// Multiplies the scales up the parent chain axis by axis and ignores every
				// rotation. Unity instead takes lossyScale from the whole world matrix, so it can
				// swap or mix axes. For example, with a parent scaled (2, 1, 1) and a child of
				// scale one turned 90° about z, this stub gives (2, 1, 1), while Unity gives about
				// (1, 2, 1).
				Vector3 s = parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		/// <summary>Setting it turns the object to look along the direction, keeping world up.</summary>
		public Vector3 forward {
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		/// <summary>Maps world space into this object's local space (position, rotation and scale of the whole chain).</summary>
		public Matrix4x4 worldToLocalMatrix {
			get { return LocalToWorld().inverse; }
		}

		private Matrix4x4 LocalToWorld() {
			Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
			return parentTransform == null ? local : parentTransform.LocalToWorld() * local;
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction) {
			return Quaternion.Inverse(rotation) * direction;
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) {
			position += TransformDirection(translation);
		}

		/// <summary>Turns by the Euler angles about the object's own axes or the world axes.</summary>
		public void Rotate(Vector3 eulers, Space relativeTo) {
			if(relativeTo == Space.Self) {
				localRotation = localRotation * Quaternion.Euler(eulers);
			} else {
				rotation = Quaternion.Euler(eulers) * rotation;
			}
		}

		private static float Divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}
		#endregion
	}
}
