using UnityEngine;

/// <summary>
/// What stands on one tile of a world: the object placed there (read as the entity it carries)
/// and a hole dug in it.
/// </summary>
public class ObjectTileData
{
    private GameObject gridObject;
    private Hole holeObject;

    public ObjectTileData()
    {
    }

    public ObjectTileData(GameObject _gridObject)
    {
        gridObject = _gridObject;
    }

    public GameObject GridObject
    {
        get { return gridObject; }
        set { gridObject = value; }
    }

    /// <summary>
    /// The entity of the tile's object; null for an empty tile or an object without one.
    /// </summary>
    public Entity EntityObject
    {
        get { return gridObject != null ? gridObject.GetComponent<Entity>() : null; }
    }

    /// <summary>
    /// A hole dug in the tile; it is kept apart from the tile's object, so an item can lie buried
    /// in it.
    /// </summary>
    public Hole HoleObject
    {
        get { return holeObject; }
        set { holeObject = value; }
    }

    /// <summary>
    /// The tile holds an item that others can be placed on.
    /// </summary>
    public bool IsFlatSurface
    {
        get
        {
            Entity entity = EntityObject;
            return entity != null && entity.Item != null && entity.Item.CurrentStage.WorldData.IsFlatSurface;
        }
    }
}
