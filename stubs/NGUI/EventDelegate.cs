// Stand-in for NGUI's EventDelegate (NGUI UI library): a method of a script, named in the inspector, that an event calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	/// <summary>Calls the named method, public or not and without arguments, on the target.</summary>
	public void Execute() {
		if(target == null || string.IsNullOrEmpty(methodName)) {
			return;
		}
		MethodInfo method = null;
		for(System.Type type = target.GetType(); type != null && method == null; type = type.BaseType) {
			method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		}
		if(method == null) {
			Debug.LogError(string.Format("[EventDelegate] {0} has no method {1}", target.GetType().Name, methodName));
			return;
		}
		method.Invoke(target, null);
	}

	/// <summary>Calls every delegate of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list) {
		if(list == null) {
			return;
		}
		for(int i = 0; i < list.Count; i++) {
			list[i].Execute();
		}
	}
}
