// The start's stand-in for the game's scene (no scene file is written): the objects the code finds by name,
// wired as the editor would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene {
	/// <summary>
	/// A fresh player: empties the loop, then makes a "Managers" object with one child per manager
	/// class, named after the class, and gives null [SerializeField] references a fresh object.
	/// </summary>
	public static void Load() {
		Engine.Reset();
		Assembly game = Assembly.Load("Game");
		GameObject managers = new GameObject("Managers");
		foreach(Type type in game.GetTypes().Where(IsManager).OrderBy(t => t.Name, StringComparer.Ordinal)) {
			GameObject child = new GameObject(type.Name);
			child.transform.SetParent(managers.transform, false);
			Wire(child.AddComponent(type));
		}
	}

	private static bool IsManager(Type type) {
		for(Type t = type.BaseType; t != null; t = t.BaseType) {
			if(t.IsGenericType && t.GetGenericTypeDefinition().Name == "Manager`1") {
				return !type.IsAbstract && !type.IsGenericTypeDefinition;
			}
		}
		return false;
	}

	/// <summary>Gives each null [SerializeField] reference of the component a fresh object of the field's type.</summary>
	public static void Wire(Component component) {
		for(Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
			foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if(field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) as UnityEngine.Object != null) {
					continue;
				}
				if(field.FieldType == typeof(GameObject)) {
					field.SetValue(component, Child(component, field.Name));
				} else if(typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract) {
					field.SetValue(component, field.FieldType == typeof(Transform) ? Child(component, field.Name).transform : Child(component, field.Name).AddComponent(field.FieldType));
				}
			}
		}
	}

	private static GameObject Child(Component parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
