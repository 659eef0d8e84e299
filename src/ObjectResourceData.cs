using UnityEngine;

/// <summary>
/// One loaded object type: the prefab from Resources and the resource component, a copy of the
/// prefab kept out of play (under an inactive holder) that callers read data from and that runtime
/// state such as ownership may be written onto. World objects are made from the Prefab.
/// </summary>
public class ObjectResourceData<T> where T : Entity {
	protected GameObject prefab;
	protected T component;

	public ObjectResourceData(GameObject _prefab, T _component) {
		prefab = _prefab;
		component = _component;
	}

	/// <summary>
	/// The loaded prefab; instances for the world are copies of it.
	/// </summary>
	public GameObject Prefab { get { return prefab; } }
	public T Component { get { return component; } }
	public string ID { get { return component.ID; } }

	/// <summary>
	/// The shared materials of the target's renderer, or of the resource component's when no target
	/// is given; with hidden, every slot shows the "HIDDEN" material instead (locked previews).
	/// </summary>
	public Material[] GetMaterials(GameObject target = null, bool hidden = false) {
		Renderer renderer = (target != null ? target : component.gameObject).GetComponent<Renderer>();
		if(renderer == null) {
			return new Material[0];
		}

		Material[] materials = renderer.sharedMaterials;
		if(hidden) {
			materials = (Material[])materials.Clone();
			for(int i = 0; i < materials.Length; i++) {
				materials[i] = GameResources.Materials["HIDDEN"];
			}
		}
		return materials;
	}
}
