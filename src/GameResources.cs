using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shared assets of the game, loaded once by LoadAll: general prefabs (terrain, doors...),
/// particle effects, the NPCs, quest and daily challenge icons, and materials and category meshes
/// (art, loaded on first use).
/// </summary>
public static class GameResources {
	#region Types
	/// <summary>
	/// Art of one folder, keyed by name. An entry asked for but not loaded yet is loaded from the
	/// folder then (missing art loads as a blank placeholder), so every name can be indexed;
	/// ContainsKey tells only what is loaded.
	/// </summary>
	public class AssetDictionary<T> : Dictionary<string, T> where T : Object {
		private string folder;

		public AssetDictionary(string _folder) {
			folder = _folder;
		}

		public new T this[string key] {
			get {
				T asset;
				if(!TryGetValue(key, out asset)) {
					asset = Resources.Load<T>(folder + key);
					Add(key, asset);
				}
				return asset;
			}
			set { base[key] = value; }
		}

		/// <summary>
		/// Loads the assets of the folder that exist, keyed by their names.
		/// </summary>
		public void LoadAll() {
			Clear();
			foreach(T asset in Resources.LoadAll<T>(folder)) {
				base[asset.name] = asset;
			}
		}
	}
	#endregion

	#region Variables
	private static Dictionary<string, GameObject> gameObjects = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> particles = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> questIcons = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> dailiesIcons = new Dictionary<string, GameObject>();
	private static AssetDictionary<Material> materials = new AssetDictionary<Material>("Materials/");
	private static AssetDictionary<Mesh> categories = new AssetDictionary<Mesh>("Models/UI/Categories/");
	private static ObjectResources<NPC> npcs;
	#endregion

	#region Properties
	public static ObjectResources<NPC> NPCs { get { return npcs; } }
	public static Dictionary<string, GameObject> QuestIcons { get { return questIcons; } }
	public static Dictionary<string, GameObject> DailiesIcons { get { return dailiesIcons; } }
	public static AssetDictionary<Material> Materials { get { return materials; } }
	/// <summary>
	/// The icon meshes of the catalogue categories, keyed by category ID.
	/// </summary>
	public static AssetDictionary<Mesh> Categories { get { return categories; } }
	/// <summary>
	/// A flat square with a renderer, for the sea and the dark ground under the worlds.
	/// </summary>
	public static GameObject Quad { get { return GetGameObject("QUAD"); } }
	#endregion

	#region Loading
	/// <summary>
	/// Loads every shared asset; prefabs are keyed by their names in upper case.
	/// </summary>
	public static void LoadAll() {
		Load(gameObjects, "Prefabs/GameObjects");
		Load(particles, "Prefabs/Particles");
		Load(questIcons, "Prefabs/UI/Objects/Icons/Quests");
		Load(dailiesIcons, "Prefabs/UI/Objects/Icons/Dailies");
		materials.LoadAll();
		categories.LoadAll();
		npcs = new ObjectResources<NPC>("Characters/NPCs");
	}

	private static void Load(Dictionary<string, GameObject> dictionary, string folder) {
		dictionary.Clear();
		foreach(GameObject prefab in Resources.LoadAll<GameObject>(folder)) {
			dictionary.Set(prefab.name.ToUpper(), prefab);
		}
	}

	/// <summary>
	/// Lets go of the assets only the loading needed; what the running game uses stays.
	/// </summary>
	public static void Clear() {
		Resources.UnloadUnusedAssets();
	}
	#endregion

	#region GameObjects
	/// <summary>
	/// The shared prefab with this name; null (and an error) for an unknown one.
	/// </summary>
	public static GameObject GetGameObject(string id) {
		GameObject prefab = gameObjects.Get(id.ToUpper());
		if(prefab == null) {
			Debug.LogError(string.Format("[GetGameObject] Object [{0}] not found", id));
		}
		return prefab;
	}

	/// <summary>
	/// The prefab to use for the given one: a shared prefab of the same name replaces it (so
	/// seasonal versions can be swapped in), otherwise it is used as it is.
	/// </summary>
	public static GameObject GetGameObject(GameObject prefab) {
		GameObject replacement = gameObjects.Get(prefab.name.ToUpper());
		return replacement != null ? replacement : prefab;
	}
	#endregion

	#region Effects
	/// <summary>
	/// Creates the particle effect under the parent (in the world without one) at the position,
	/// local to the parent, and starts it in the mode: for Stop and Destroy it emits for the given
	/// time after the delay first. Null (and an error) for an unknown effect.
	/// </summary>
	public static GameObject CreateParticle(string id, Transform parent, Vector3 position, ParticleHandler.ParticleMode mode, float time = 0f, float delay = 0f) {
		GameObject prefab = particles.Get(id.ToUpper());
		if(prefab == null) {
			Debug.LogError(string.Format("[CreateParticle] Particle [{0}] not found", id));
			return null;
		}

		GameObject particle = (GameObject)Object.Instantiate(prefab);
		particle.transform.SetParent(parent, false);
		particle.transform.localPosition = position;

		ParticleHandler particleHandler = particle.GetComponent<ParticleHandler>();
		if(particleHandler != null) {
			particleHandler.HandleMode(mode, time, delay);
		}
		return particle;
	}

	public static AnimateObject InitAnimation(string animation, AnimateObject.AnimationMode mode, GameObject target, Vector3 position = default(Vector3), float delay = 0f) {
		return InitAnimation(new string[] { animation }, mode, target, position, delay);
	}

	/// <summary>
	/// Plays the animation clips one after another on the target, which is finished the way the
	/// mode says.
	/// </summary>
	public static AnimateObject InitAnimation(string[] animations, AnimateObject.AnimationMode mode, GameObject target, Vector3 position = default(Vector3), float delay = 0f) {
		AnimateObject animateObject = target.AddComponent<AnimateObject>();
		animateObject.Play(animations, mode, position, delay);
		return animateObject;
	}
	#endregion
}
