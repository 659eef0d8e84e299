/*
 * Entity for a dug hole that can hold one buried item. BuryHole shows the open pit and enables its
 * collider. OpenHole hands the buried item back to the item system and reopens the pit. CloseHole
 * covers the pit over a buried item, or removes the hole when there is nothing to cover. Each of
 * them refreshes the pathfinding graph in a one-unit box around the hole, so paths react to the
 * changed collider.
 */
using UnityEngine; 

/*
    Hole in the ground where you can bury and pick up items. 
    */

public class Hole : Entity
{
    private Item buriedItem;
    /// <summary>
    /// True only after CloseHole has covered an item; OpenHole clears it.
    /// </summary>
    private bool closed;

    public Item BuriedItem
    {
        get { return buriedItem; }
        set { buriedItem = value; }
    }
    public bool Closed
    {
        get { return closed; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // A hole starts without collision until it is dug or opened.
        DisableCollider();
    }
    public void BuryHole(bool ignoreAudio = false)
    {
        // Hiding the pile child and showing the pit child displays an open hole.
        transform.FindChild("shovelpile").gameObject.SetActive(false);
        transform.FindChild("dighole").gameObject.SetActive(true);
        CollisionData.Collider.gameObject.SetActive(true);

        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, 
                                cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);

        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop, 0f, 0f);
        
        // Raises the hole 0.025 units on every call, so repeated calls add up.
        cachedTransform.position += new Vector3(0f, 0.025f, 0f);
        Manager<TutorialManager>.Instance.LastBuriedHole = this;
        
        if(!ignoreAudio)
        {
            Manager<AudioManager>.Instance.Play("shovel-gat-maken", false, 0f, false);
        }
    }
    // In case of manually opening a holes
    public void OpenHole()
    {
        transform.FindChild("shovelpile").gameObject.SetActive(false);
        transform.FindChild("dighole").gameObject.SetActive(true);

        // buriedItem must be set before this runs; it is used straight away.
        buriedItem.CachedTransform.position = cachedTransform.position;
        buriedItem.Enable();
        buriedItem.UpdateAppearance();

        // Dropped from the player's colliding entities before being handed to the item system.
        Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(buriedItem);
        Manager<GameManager>.Instance.ItemSystem.StoreItem(buriedItem);
        if (buriedItem != null)
        {
            buriedItem.World3D = null; 
        }
        GetComponent<Collider>().enabled = true;

        closed = false;
        CollisionData.Collider.gameObject.SetActive(true);
        
        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, 
                                cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);
        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop, 0f, 0f);
        Manager<TutorialManager>.Instance.LastBuriedHole = this;
        Manager<AudioManager>.Instance.Play("shovel-gat-maken", false, 0f, false);
    }
    public void CloseHole()
    {        
        Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World,
                                cachedTransform.position, new Vector3(1f, 1f, 1f), 0.05f);
        GameResources.CreateParticle("DUSTPUFFMEDIUM", null, cachedTransform.position, ParticleHandler.ParticleMode.Stop, 0f, 0f);

        ObjectTileData objectTileData = Manager<GameManager>.Instance.ExteriorWorldData.ObjectTileDataLayer[Mathf.RoundToInt(cachedTransform.position.x), Mathf.RoundToInt(cachedTransform.position.z)]; 

        // Covers only when an item is buried and the tile still registers a hole object; otherwise
        // the hole is destroyed.
        if (buriedItem != null && objectTileData.HoleObject != null)
        {
            transform.FindChild("shovelpile").gameObject.SetActive(true);
            transform.FindChild("dighole").gameObject.SetActive(false);
            CollisionData.Collider.gameObject.SetActive(false);

            // The item stays disabled while it lies under the covered hole.
            buriedItem.Disable();
            GetComponent<Collider>().enabled = false;
            closed = true;
        }
        else
        {
            RemoveObject(true);
        }
    }
    
    /// <summary>
    /// Removal is routed to HoleSystem; the base implementation is not called.
    /// </summary>
    public override void RemoveObject(bool destroy = false, bool updateObjective = true, string particleID = "", Vector3 particleOffset = default(Vector3))
    {
        Manager<GameManager>.Instance.HoleSystem.RemoveObject(this, destroy, particleID, particleOffset);
    }
}
