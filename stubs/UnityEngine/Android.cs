// Stand-in for Unity's Android Java bridge (Unity engine): the phone this player stands in for, a device whose
// natural orientation is portrait, held in landscape (its display turned 90 degrees). Only what the game asks of
// the device is answered: the activity, its window manager and display, and the configuration.
using System;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		/// <summary>Surface.ROTATION_90 and Configuration.ORIENTATION_LANDSCAPE.</summary>
		private const int DisplayRotation = 1;
		private const int ConfigurationOrientation = 2;

		public T Call<T>(string methodName, params object[] args) {
			switch(methodName) {
				case "getSystemService":
				case "getResources":
				case "getConfiguration":
				case "getDefaultDisplay":
					return (T)(object)new AndroidJavaObject();
				case "getRotation":
					return (T)(object)DisplayRotation;
			}
			throw new NotSupportedException("AndroidJavaObject: " + methodName);
		}

		public T Get<T>(string fieldName) {
			if(fieldName == "orientation") {
				return (T)(object)ConfigurationOrientation;
			}
			throw new NotSupportedException("AndroidJavaObject: " + fieldName);
		}

		public T GetStatic<T>(string fieldName) {
			if(fieldName == "currentActivity") {
				return (T)(object)new AndroidJavaObject();
			}
			throw new NotSupportedException("AndroidJavaObject: " + fieldName);
		}

		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) {
		}
	}
}
