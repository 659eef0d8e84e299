// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera that maps between world, viewport and screen points; renders nothing.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		/// <summary>The part of the screen the camera draws into, in 0..1 of the screen.</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public void Render() {
		}

		#region Projection
		private float PixelWidth {
			get { return Screen.width * rect.width; }
		}

		private float PixelHeight {
			get { return Screen.height * rect.height; }
		}

		/// <summary>Half the height of the view at one unit in front of the camera.</summary>
		private float HalfHeight {
			get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		private float HalfWidth {
			get { return HalfHeight * PixelWidth / PixelHeight; }
		}

		/// <summary>(0, 0) bottom left to (1, 1) top right of the camera's view; z is the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + local.x / (2f * HalfWidth * local.z), 0.5f + local.y / (2f * HalfHeight * local.z), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * HalfWidth * position.z, (position.y - 0.5f) * 2f * HalfHeight * position.z, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Pixels from the bottom left of the screen; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) {
			return new Vector3((position.x - rect.x * Screen.width) / PixelWidth, (position.y - rect.y * Screen.height) / PixelHeight, position.z);
		}

		/// <summary>The ray from the camera through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 v = ScreenToViewportPoint(position);
			v.z = 1f;
			return new Ray(transform.position, ViewportToWorldPoint(v) - transform.position);
		}
		#endregion
	}
}
