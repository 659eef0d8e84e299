using UnityEngine;

/// <summary>
/// One item type: besides the data prefab, the item's appearance (the art prefab at the item's
/// AssetPath) that meshes, materials and textures are read from. With no art the appearance is
/// null and every lookup gives null or nothing.
/// </summary>
public class ItemResourceData : ObjectResourceData<Item> {
	private GameObject resource;
	private bool resourceLoaded;

	public ItemResourceData(GameObject _prefab, Item _component) : base(_prefab, _component) {
	}

	/// <summary>
	/// The appearance prefab, loaded on first use.
	/// </summary>
	public GameObject Resource {
		get {
			if(!resourceLoaded) {
				LoadResource();
			}
			return resource;
		}
	}

	public void LoadResource() {
		resource = Resources.Load(component.AssetPath, typeof(GameObject)) as GameObject;
		resourceLoaded = true;
	}

	#region Mesh
	public void LoadMesh(MeshFilter meshFilter) {
		meshFilter.sharedMesh = GetMesh(Resource);
	}

	/// <summary>
	/// The mesh of the appearance object or of its first child that has one.
	/// </summary>
	public Mesh GetMesh(GameObject appearance) {
		MeshFilter meshFilter = appearance != null ? appearance.GetComponentInChildren<MeshFilter>() : null;
		return meshFilter != null ? meshFilter.sharedMesh : null;
	}
	#endregion

	#region Materials
	public void LoadMaterials(Renderer renderer, bool hidden = false) {
		renderer.sharedMaterials = GetMaterials(Resource, hidden);
	}

	/// <summary>
	/// Materials of the appearance; an item without art has none.
	/// </summary>
	public new Material[] GetMaterials(GameObject appearance, bool hidden = false) {
		return appearance != null ? base.GetMaterials(FindRenderer(appearance), hidden) : new Material[0];
	}

	public void LoadMaterial(Renderer renderer) {
		renderer.sharedMaterial = GetMaterial(Resource);
	}

	public Material GetMaterial(GameObject appearance) {
		Material[] materials = GetMaterials(appearance);
		return materials.Length > 0 ? materials[0] : null;
	}

	public void LoadTexture(Material material) {
		material.mainTexture = GetTexture(Resource);
	}

	public Texture GetTexture(GameObject appearance) {
		Material material = GetMaterial(appearance);
		return material != null ? material.mainTexture : null;
	}

	/// <summary>
	/// The object of the appearance hierarchy that holds the renderer.
	/// </summary>
	private GameObject FindRenderer(GameObject appearance) {
		Renderer renderer = appearance.GetComponentInChildren<Renderer>();
		return renderer != null ? renderer.gameObject : appearance;
	}
	#endregion
}
