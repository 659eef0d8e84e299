// Stand-in for NGUI's EventDelegate (NGUI UI library): a method of a script, named in the inspector, that an event calls.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate {
	/// <summary>An argument set in the inspector: an object of the scene (the component the method takes, found on it).</summary>
	[System.Serializable]
	public class Parameter {
		public Object obj;
	}

	public MonoBehaviour target;
	public string methodName;
	public List<Parameter> parameters = new List<Parameter>();

	/// <summary>Calls the named method, public or not, on the target, with the parameters as its arguments.</summary>
	public void Execute() {
		if(target == null || string.IsNullOrEmpty(methodName)) {
			return;
		}
		MethodInfo method = null;
		for(System.Type type = target.GetType(); type != null && method == null; type = type.BaseType) {
			foreach(MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if(m.Name == methodName && m.GetParameters().Length == parameters.Count) {
					method = m;
				}
			}
		}
		if(method == null) {
			Debug.LogError(string.Format("[EventDelegate] {0} has no method {1}", target.GetType().Name, methodName));
			return;
		}
		ParameterInfo[] types = method.GetParameters();
		object[] arguments = new object[parameters.Count];
		for(int i = 0; i < arguments.Length; i++) {
			Object obj = parameters[i].obj;
			arguments[i] = obj is Component component && typeof(Component).IsAssignableFrom(types[i].ParameterType) ? component.GetComponent(types[i].ParameterType) : obj;
		}
		method.Invoke(target, arguments);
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
