// The start's stand-in for the game's scene (no scene file is written): the objects the code finds by name,
// wired as the editor would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene {
	private static readonly string[] screenBases = { "Menu", "Popup", "Message", "Transition" };
	private static readonly string[] hudParts = { "BaseObjectMenu", "FloaterObjects", "AnimationObjects" };
	/// <summary>The scene's other scripts that nothing else creates, each on an object of its own, in this order
	/// (the save layer first, so that a store's cloud sync that a later script adds wakes after it).</summary>
	private static readonly string[] sceneScripts = { "CloudSyncBase", "AndroidManager", "NativeSharing", "PlatformManager", "SteamCallbackManager", "TakeScreenshot" };

	/// <summary>
	/// A fresh player: empties the loop, then makes a "Managers" object with one child per manager
	/// class and a "UI Root" with one object per screen class, each named after its class (from
	/// Resources/Scene/Managers/NAME or Scene/UI/NAME where the scene's values are described), and one per
	/// other screen of Scene/UI (a popup opened by name, of a base class), and a "Scene" object with the scene's
	/// other scripts (from Scene/Objects/NAME where described). Null [SerializeField]
	/// references get a fresh object; then the scene wakes, as a loaded scene does.
	/// </summary>
	public static void Load() {
		Engine.Reset();
		Type[] types = Assembly.Load("Game").GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition).OrderBy(t => t.Name, StringComparer.Ordinal).ToArray();
		GameObject managers = Root("Managers");
		foreach(Type type in types.Where(t => Derives(t, "Manager`1"))) {
			Add(managers.transform, "Scene/Managers/", type);
		}
		GameObject ui = Root("UI Root");
		ui.AddComponent(Type.GetType("UIRoot, Stubs"));
		foreach(Type type in types.Where(t => (screenBases.Any(b => Derives(t, b)) && !screenBases.Contains(t.Name)) || hudParts.Contains(t.Name))) {
			Add(ui.transform, "Scene/UI/", type);
		}
		foreach(GameObject prefab in Resources.LoadAll<GameObject>("Scene/UI").Where(p => ui.transform.Find(p.name) == null)) {
			GameObject.Instantiate(prefab, ui.transform).name = prefab.name;
		}
		GameObject scripts = Root("Scene");
		foreach(string name in sceneScripts) {
			Add(scripts.transform, "Scene/Objects/", types.First(t => t.Name == name));
		}
		foreach(GameObject root in new[] { managers, ui, scripts }) {
			foreach(MonoBehaviour component in root.GetComponentsInChildren<MonoBehaviour>(true)) {
				Wire(component);
			}
		}
		managers.SetActive(true);
		ui.SetActive(true);
		scripts.SetActive(true);
	}

	/// <summary>The object of a class: from its prefab in the folder when one is there, else a bare one.</summary>
	private static void Add(Transform parent, string folder, Type type) {
		GameObject prefab = Resources.Load<GameObject>(folder + type.Name);
		if(prefab != null) {
			GameObject.Instantiate(prefab, parent).name = type.Name;
		} else {
			Child(parent, type.Name).AddComponent(type);
		}
	}

	private static GameObject Root(string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static bool Derives(Type type, string baseName) {
		for(Type t = type.BaseType; t != null; t = t.BaseType) {
			if(t.Name == baseName) {
				return true;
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
					field.SetValue(component, Child(component.transform, field.Name));
				} else if(typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract) {
					field.SetValue(component, field.FieldType == typeof(Transform) ? Child(component.transform, field.Name).transform : Child(component.transform, field.Name).AddComponent(field.FieldType));
				}
			}
		}
	}

	private static GameObject Child(Transform parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}
}
