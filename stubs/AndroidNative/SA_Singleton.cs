// Stand-in for SA_Singleton (Stan's Assets Android Native plug-in): the one scene object of a plug-in class, made on first use.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T _instance;

	/// <summary>
	/// The object already in the scene, or else a new object named after the class that holds it.
	/// </summary>
	public static T instance {
		get {
			// A component whose object went with the scene counts as gone too.
			if (_instance == null || _instance.gameObject == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	public static T Instance {
		get { return instance; }
	}
}
