/*
 * Keeps at most one fruit item hanging from a "FruitHolder" child and drops it onto the ground
 * grid. Initialize must run first, since it caches the transform and finds the holder. SpawnFruit
 * then creates a fruit that is inactive and cannot be picked up. Drop plays the holder's
 * animation, places the fruit on the tile beside the tree or stores it when that tile is taken,
 * and saves the game.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FruitTree : MonoBehaviour
{
    // Tree component
    private Transform cachedTransform;
    private Transform dropHolder;
    /// <summary>
    /// Used whenever Initialize receives a null or empty type.
    /// </summary>
    private string fruitType = "APPLE";

    // Drop fruit
    private Vector3 dropLocation = new Vector3(1f, 0f, -1f);

    // Fruit component
    private Item fruit;

    public string FruitType
    {
        get { return fruitType; }
        set { fruitType = value; }
    }
    public Item Fruit
    {
        get { return fruit; }
    }
    public bool Shakable
    {
        get { return fruit != null; }
    }

	public void Initialize(string _fruitType)
    {
        if (!string.IsNullOrEmpty(_fruitType))
        {
            fruitType = _fruitType;
        }

        cachedTransform = transform;
        // Searched by name among all descendants, not only direct children.
        dropHolder = ObjectUtility.GetAllChildrenAndSubChildren(cachedTransform).Find(t => t.name == "FruitHolder");
    }
    public void SpawnFruit(bool playAnimation = true)
    {
        fruit = Manager<GameManager>.Instance.ItemSystem.CreateObject(fruitType, false, false);
        fruit.CreateItemAppearence();
        fruit.CachedTransform.parent = dropHolder;
        fruit.CachedTransform.ResetLocal();
        // Hanging fruit is neither a pick-up nor active until DropFruit releases it.
        fruit.Property = Entity.Properties.None;
        fruit.Data.Property = Entity.Properties.None;
        fruit.World3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(0);
        fruit.Inactive = true; 

        if (playAnimation)
        {
            GameResources.InitAnimation("gui_scalewobble", AnimateObject.AnimationMode.DestroyAnimation, fruit.gameObject, Vector3.zero, 0f);
            GameResources.CreateParticle("NEWFRUIT", null, fruit.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1.5f, 0.05f);
        }
    }
    public void Shake(string particleID)
	{
        // Stopping first restarts the shake even if it is still playing.
        GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play();

        GameResources.CreateParticle(particleID, cachedTransform, Vector3.zero, ParticleHandler.ParticleMode.Stop, 2f, 0.9f); 
        Manager<AudioManager>.Instance.Play("schudden-boom", false, 0f, false);
    }
    public void Drop()
    {
		StartCoroutine(DropFruit(Mathf.RoundToInt(cachedTransform.position.x + dropLocation.x), Mathf.RoundToInt(cachedTransform.position.z + dropLocation.z)));
	}
	IEnumerator DropFruit(int x, int y)
	{
        // Without a fruit nothing happens.
        if (fruit == null)
            yield break;

        Manager<TutorialManager>.Instance.FruitDropped(fruit);

        float startTime = Time.time; 
        float length = dropHolder.GetComponent<Animation>().clip.length;

        dropHolder.GetComponent<Animation>().Play(); 
        GameResources.CreateParticle("DUSTPUFFFRUITIMPACT", null, cachedTransform.position + dropLocation, ParticleHandler.ParticleMode.Destroy, 1.1f, 0.4f);
        Manager<AudioManager>.Instance.PlayDelayed("neervallen-vrucht", 0.25f);

        // Waits until the holder's drop animation has played out.
        while (Time.time - startTime < length)
            yield return new WaitForSeconds(Time.deltaTime);

        WorldData worldData = Manager<GameManager>.Instance.Player.World3D.WorldData;

        // Reparented before the holder is reset, so the fruit stays where it landed.
        fruit.CachedTransform.parent = Manager<GameManager>.Instance.ItemSystem.Holder; 
        dropHolder.GetComponent<Animation>().Stop();
        dropHolder.ResetLocal(); 

        // The tile counts as free when it has no data or no grid object; missing data is created
        // on demand.
        if (worldData.ObjectTileDataLayer[x, y] == null || worldData.ObjectTileDataLayer[x, y].GridObject == null) 
        {
            Manager<GameManager>.Instance.ItemSystem.Objects.Add(fruit);

            if (worldData.ObjectTileDataLayer[x, y] == null)
            {
                worldData.ObjectTileDataLayer[x, y] = new ObjectTileData(); 
            }

            worldData.ObjectTileDataLayer[x, y].GridObject = fruit.gameObject; 
            fruit.CachedTransform.localPosition = new Vector3(x, cachedTransform.position.y, y);
            fruit.Property = Entity.Properties.PickUp;
            fruit.Data.Property = Entity.Properties.PickUp;
        }
        else 
        {
            Manager<GameManager>.Instance.ItemSystem.StoreItem(fruit);
        }
        
        fruit.Inactive = false;
        // Clearing fruit makes Shakable false and makes a repeated Drop end at once.
        fruit = null; 

        HandleData.SaveGame();
	}
}
