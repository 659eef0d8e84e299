using UnityEngine;

/// <summary>
/// Non-interactive floater showing a small 3D icon (a clock, a water drop, a tick) from the
/// floater meshes, on its child "Object".
/// </summary>
public class BasicFloater : FloaterObject
{
	private MeshFilter meshFilter;

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		cachedTransforms.Add("Object", CachedTransform.FindChild("Object"));
		meshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Shows the floater mesh named like the ID (any case); an unknown ID shows nothing.
	/// </summary>
	public void UpdateMesh(string meshID)
	{
		meshFilter.sharedMesh = Manager<MenuManager>.Instance.FloaterObjects.FloaterMeshes.Get(meshID.ToUpper());
	}
}
