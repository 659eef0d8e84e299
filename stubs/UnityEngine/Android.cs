// Stand-in for Unity's Android Java bridge (Unity engine): only reached on an Android device, which this player is not.
using System;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		public T Call<T>(string methodName, params object[] args) {
			return default(T);
		}

		public T Get<T>(string fieldName) {
			return default(T);
		}

		public T GetStatic<T>(string fieldName) {
			return default(T);
		}

		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) {
		}
	}
}
