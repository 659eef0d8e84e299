using UnityEngine;
using System;

//used to determine the data for an object that is saved in the world
[Serializable]
public class ObjectData
{
    //variables that are used to manage what kind of object is being addressed
    [SerializeField]
    private Types type = Types.None;
    /// <summary>
    /// Read only by the Coordinates branch of Remove, to choose which world's tile layer to look
    /// in.
    /// </summary>
    [SerializeField]
    private World3D.Worlds world;
    [SerializeField]
    private Entity.Types objectType;
    [SerializeField]
    private string id = string.Empty;
    /// <summary>
    /// Two values, read as [0] and [1] into ObjectTileDataLayer of the target world.
    /// </summary>
    [SerializeField]
    private int[] coordinates = new int[2];

    //used to return the type
    public Types Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    //used to return the world
    public World3D.Worlds World
    {
        get
        {
            return world;
        }
        set
        {
            world = value;
        }
    }
    
    //used to return the id
    public string ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    //used to return the type
    public Entity.Types ObjectType
    {
        get
        {
            return objectType;
        }
        set
        {
            objectType = value;
        }
    }

    //used to return the coordinates
    public int[] Coordinates
    {
        get
        {
            return coordinates;
        }
    }

    //types used to determine which type this removable object is
    public enum Types
    {
        /// <summary>
        /// None, and any objectType other than Entity or Structure, make Remove do nothing.
        /// </summary>
        None,
        Specific,
        Coordinates
    }

    //used to remove this object
    public void Remove()
    {
        //switch on the type
        switch (type)
        {
            //used for specifi types
            case Types.Specific:
                // Removes every object whose ID matches, not just the first.
                switch (objectType)
                {
                    //used for entities
                    case Entity.Types.Entity:
                        RemoveObjects(Manager<GameManager>.Instance.EntitySystem);
                        break;

                    //used for structures
                    case Entity.Types.Structure:
                        RemoveObjects(Manager<GameManager>.Instance.StructureSystem);
                        break;
                }
                break;

            //used for coordinates
            case Types.Coordinates:
                // An empty tile yields a null entity, which RemoveObject ignores.
                RemoveObject(Manager<GameManager>.Instance.WorldSystem.FindWorld3D(world).WorldData.ObjectTileDataLayer[coordinates[0], coordinates[1]].EntityObject);
                break;
        }
    }

    //used to remove objects
    private void RemoveObjects<T>(ObjectSystem<T> system) where T : Entity
    {
        //find the gameobject
        for (T child = system.Objects.Find(o => o.ID == id); child != null; child = system.Objects.Find(o => o.ID == id))
            RemoveObject(child);
    }

    //used to remove the entity
    private void RemoveObject(Entity entity)
    {
        //make sure the entity is not null
        if (entity != null)
            entity.RemoveObject(true, false);
    }
}
