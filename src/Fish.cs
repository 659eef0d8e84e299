/*
 * Moves a fish silhouette across the water tile grid and drives how it reacts to bait. Update runs
 * each frame in one of four modes: frozen while off screen and only counting toward a respawn,
 * pinned to the food while fishSystem.FishBiting is this fish, approaching and nipping detected
 * food, or wandering between free adjacent tiles. Outside code passes candidate food in through
 * CheckFood and can call Flee, whose fade coroutine ends in ResetFish. Every moving mode writes
 * destination and speed fields that MoveToDestination and LookAt then read. Init must run after
 * Awake and before the first Update, because it reads cachedTransform and sets fishSystem.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

/* 
   Fishy :) 
   */
   
public class Fish : MonoBehaviour
{
    /// <summary>
    /// Set in Init; supplies the blocked-tile grid, spawn positions, the biting-fish slot and the
    /// bobber calls.
    /// </summary>
    private FishSystem fishSystem; 
    /// <summary>
    /// Rolled once in Init with no multiplier; ResetFish does not roll it again.
    /// </summary>
    private string fishItemName;
    private Transform cachedTransform;
    /// <summary>
    /// Snapshot taken at the top of Update; LookAt, the distance checks and the off-screen test
    /// read it rather than the live transform.
    /// </summary>
    private Vector3 myPosition;
    private Vector3 myEulerAngles;
    /// <summary>
    /// Taken in Init from the transform's first child, whose material ForceFlee fades.
    /// </summary>
    private GameObject silhouetteChild;

    [SerializeField]
    private Vector2 currentTile;
    private Vector2 destinationTile;
    /// <summary>
    /// Random shift of up to half a tile per axis, so the fish heads for a point inside the tile
    /// rather than its centre.
    /// </summary>
    private Vector2 destinationOffset;
    [SerializeField]
    private Vector2 currentDirection;
    [SerializeField]
    private Vector3 destination;
    private List<Vector2> adjacentTiles = new List<Vector2>();
    private GameObject foodObject; 
    private bool foodDetected; 
    private bool eating;
    private bool bitten; 
    private bool nipReverse; 
    private int nipsTaken;

    float currentSpeed = 0.5f; 
    float currentTurnSpeed = 0.5f;
    /// <summary>
    /// Detection radii used by CheckFood: 1 unit for the bobber, 4 for any other food.
    /// </summary>
    float bobberDistance = 1f;
    float foodDistance = 4f;
    float maxLength, minLength; 

    /// <summary>
    /// Phase timer for nipping; its Limit is the length of the current forward or backward phase.
    /// </summary>
    Timer nipTimer = new Timer(0.5f); 
    int nipsRequiredForConsume = 5;
    float fishLength = 0.35f;
    /// <summary>
    /// Arrival radius for both wander destinations and food, and the back-off distance in MoveBite.
    /// </summary>
    float fishLengthToBobber = 0.35f;
    
    /// <summary>
    /// Absolute game time, truncated to whole seconds, after which an off-screen fish respawns; the
    /// integer Random.Range excludes its maximum, so it lands 20 to 24 seconds ahead, e.g. 100.7 +
    /// 22 gives 122.
    /// </summary>
    public int despawnTime;
    public int minDespawnTime = 20;
    public int maxDespawnTime = 25;

    private Vector3 viewportPoint;
    private bool frozenBecauseOutOfScreen;

    /// <summary>
    /// While set, Update skips the food branch; duration / 2, 1.5 seconds, is how long the flee
    /// fade takes.
    /// </summary>
    private bool fleeing;
    private float startTime; 
    private float duration = 3f;

    private bool ignoringBobber;

    private Vector3 swimTarget;
    /// <summary>
    /// Four unit offsets on the water plane, cycled in order to circle the food.
    /// </summary>
    private Vector3[] swimTargets = new Vector3[] 
    { 
        new Vector3(1f, 0f, 0f),
        new Vector3(0f, 0f, 1f),
        new Vector3(-1f, 0f, 0f),
        new Vector3(0f, 0f, -1f)
    }; 
    
    int swimTargetIndex;
    private bool swimmingAroundFood;
    private bool hasSwumAroundFood;
    private float swimTime;
    private float minimalSwimTime = 10f;
    public bool doSwimmingAroundFood;
    
    /// <summary>
    /// Renderer.material gives this renderer its own instance, so fading one fish leaves the others
    /// opaque.
    /// </summary>
    Material silhouetteMaterial;

    public string FishItemName
    {
        get { return fishItemName; }
    }
    public Transform CachedTransform
    {
        get { return cachedTransform; }
    }
    public GameObject SilhouetteChild
    {
        get { return silhouetteChild; }
    }
    public GameObject FoodObject
    {
        get { return foodObject; }
    }
    public float FishLength
    {
        get { return fishLength; }
        set { fishLength = value; }
    }
    public float MaxLength
    {
        get { return maxLength; }
        set { maxLength = value; }
    }
    public float MinLength
    {
        get { return minLength; }
        set { minLength = value; }
    }

    void Awake()
    {
        cachedTransform = transform;

        // The random start staggers the checks of different fish; after that each fish checks once
        // a second.
        InvokeRepeating("CheckIfOutOfScreen", Random.Range(0f, 1f), 1f);
    }
    public void Init(FishSystem _fishSystem, GameObject _silhouetteChild)
    {
        fishSystem = _fishSystem;
        fishItemName = FishingData.GetRandomItem(FishingData.Multiplier.NONE);
        silhouetteChild = cachedTransform.GetChild(0).gameObject;

        currentTile = WorldData.GetTileFromPosition(cachedTransform.position);
        destinationTile = currentTile;
        currentDirection = Vector2.zero;
        destination = cachedTransform.position;

        nipTimer.Start(false);
        
        silhouetteMaterial = silhouetteChild.GetComponent<Renderer>().material;

        despawnTime = (int)(Time.time + Random.Range(minDespawnTime, maxDespawnTime));
    }
    void CheckIfOutOfScreen()
    {
        // Uses the position cached by the previous Update, so the result can lag one frame.
        viewportPoint = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(myPosition);

        // A quarter-screen margin on every side: viewport x of 1.2 still counts as visible, while
        // 1.3 freezes the fish.
        if (viewportPoint.x < -0.25f || viewportPoint.x > 1.25f || viewportPoint.y < -0.25f || viewportPoint.y > 1.25f)
        {
            frozenBecauseOutOfScreen = true;
        }
        else
        {
            frozenBecauseOutOfScreen = false;
        }
    }
    void Update()
    {
        myPosition = cachedTransform.position; 
        myEulerAngles = cachedTransform.eulerAngles;

        // Respawns the fish after a certain time
        if(frozenBecauseOutOfScreen)
        {
            // While the world map menu is open the deadline keeps being pushed forward, so no fish
            // respawns behind it.
            if(Manager<MenuManager>.Instance.WorldMapMenu.Enabled == true)
            {
                despawnTime = (int)(Time.time + Random.Range(minDespawnTime, maxDespawnTime));
            }

            else if(Time.time > despawnTime)
            {
                ResetFish();
            }
            
            // Frozen fish neither move nor react to food.
            return;
        }

        // When the player successfully hits the bobber at the right time, this function runs
        if(fishSystem.FishBiting == this)
        {
            // Biting takes priority over every other state, including fleeing.
            MoveBite();
        }
        else if(foodDetected && !fleeing && !swimmingAroundFood)
        {
            // If there is no longer any food, reset this fish
            if (foodObject == null || !foodObject.activeInHierarchy)
            {
                GiveUpOnFood();
            }
            else
            {
                // The roll repeats every frame until it succeeds, so with doSwimmingAroundFood set
                // the circling almost always starts within a few frames; hasSwumAroundFood limits
                // it to once until ResetFish. While circling, Update falls through to the wander
                // branch, which steers toward the destination the coroutine keeps moving.
                if (Random.Range(0f, 1f) < 0.5f && !hasSwumAroundFood && doSwimmingAroundFood == true)
                {
                    StartCoroutine("SwimAroundFood");
                    swimmingAroundFood = true;
                    hasSwumAroundFood = true;
                }

                if(!eating)
                {
                    destination = MathUtility.MapVec3Y(foodObject.transform.position, myPosition.y);
                    
                    currentSpeed = 0.7f;
                    currentTurnSpeed = currentSpeed * 2f;
                    MoveToDestination();
                    if (Vector3.Distance(myPosition, destination) < fishLengthToBobber)
                    {
                        // Arrival stops the swim and starts the first forward nip phase of 0.2 to
                        // 0.25 seconds.
                        eating = true;
                        currentSpeed = 0f;
                        nipTimer.Reset();
                        nipTimer.Limit = Random.Range(0.2f, 0.25f);
                    }
                }
                else
                {
                    MoveNip();
                }
            }
        }
        else
        {
            MoveToDestination();
            if (Vector3.Distance(myPosition, destination) < fishLengthToBobber)
            {
                // Example: arriving at (11, 5), if FindDestination returns (12, 5),
                // currentDirection becomes (1, 0) and destination lies within half a tile of world
                // (12, y, 5).
                currentTile = destinationTile;
                destinationTile = FindDestination();
                destinationOffset = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
                destination = new Vector3(destinationTile.x + destinationOffset.x, myPosition.y, destinationTile.y + destinationOffset.y);

                currentDirection = destinationTile - currentTile;

                currentSpeed = Random.Range(0.3f, 0.7f);
                currentTurnSpeed = currentSpeed * 2f; 
            }
        }
    }
    public void Flee()
    {
        // Fleeing keeps Update out of the food branch, so the fish wanders at 1.5 until it reaches
        // its next destination, where the speed is rerolled.
        fleeing = true;
        startTime = Time.time;

        StartCoroutine("ForceFlee");
        currentSpeed = 1.5f;
    }
    public IEnumerator ForceFlee()
    {
        while (fleeing)
        {
            // Mathf.Lerp clamps t, so alpha falls linearly from 1 to exactly 0 over 1.5 seconds;
            // at 0.75 seconds it is 0.5.
            float t = (Time.time - startTime) / (duration / 2f);
            float alphaFactor = 1f - Mathf.Lerp(0f, 1f, t);

            Color c = silhouetteMaterial.GetColor("_TintColor");
            c.a = alphaFactor;
            silhouetteMaterial.SetColor("_TintColor", c);

            if (c.a <= 0f)
            {
                // ResetFish clears fleeing, which ends this loop after the current wait.
                ResetFish();
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return true; 
    }
    void ResetFish()
    {
        cachedTransform.position = fishSystem.GetSpawnPosition();

        currentTile = WorldData.GetTileFromPosition(cachedTransform.position);
        currentDirection = Vector2.zero;
        destinationTile = currentTile;
        destinationOffset = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        // The new destination keeps the height cached in the last Update.
        destination = new Vector3(destinationTile.x + destinationOffset.x, myPosition.y, destinationTile.y + destinationOffset.y);

        Color tintColor = silhouetteMaterial.GetColor("_TintColor");
        tintColor.a = 1f;
        silhouetteMaterial.SetColor("_TintColor", tintColor);
        
        float transformScale = 1.7f; 
        Vector3 transformLocalScale = cachedTransform.localScale;
        transformLocalScale.x = transformScale;
        transformLocalScale.y = transformScale;
        transformLocalScale.z = transformScale; 
        cachedTransform.localScale = transformLocalScale;

        despawnTime = (int)(Time.time + Random.Range(minDespawnTime, maxDespawnTime));

        // Lets the next food encounter trigger circling again.
        hasSwumAroundFood = false; 

        fleeing = false;
        currentSpeed = 0.7f;
    }
    public IEnumerator SwimAroundFood()
    {
        // Makes the fish swim around the food once
        swimTarget = swimTargets[0];
        swimmingAroundFood = true;

        destination = foodObject.transform.position + swimTarget;

        while(swimmingAroundFood)
        {
            // Circling only happens around the bobber; for other food the coroutine clears the
            // flag and ends at once.
            if(foodObject.name == "Bobber(Clone)")
            {
                // If the chosen swim target is in a wall, choose the next one

                Vector2 tile = WorldData.GetTileFromPosition(destination);

                // The target advances when its tile is blocked or the fish is within about 0.32
                // units of it, a squared distance of 0.1.
                if (fishSystem.BlockedTiles[(int)tile.x, (int)tile.y] || (myPosition - destination).sqrMagnitude < 0.1f)
                {
                    // The index wraps: 3 becomes 4 % 4 = 0, back to the +x offset.
                    swimTargetIndex = ++swimTargetIndex % 4;
                    swimTarget = swimTargets[swimTargetIndex];
                }

                swimTime += Time.deltaTime; 
                // Re-anchored on every step so the circle follows a moving bobber.
                destination = foodObject.transform.position + swimTarget; 

                if(swimTime > minimalSwimTime)
                {
                    swimmingAroundFood = false;
                    swimTime = 0f;
                }

                yield return new WaitForSeconds(Time.deltaTime);
            }
            else
            {
                swimmingAroundFood = false;
                yield break;
            }
        }
    }

    // Conventional fish functions
    void MoveNip()
    {
        // Switches when nip timer is completed
        if (nipTimer.Complete(true))
        {
            if (nipReverse)
            {
                nipTimer.Limit = 0.2f;
                nipReverse = false;
            }
            else
            {
                // A nip is counted at the end of each forward dart; the pull-back that follows
                // lasts 0.6 seconds, and the next dart 0.2.
                nipsTaken++;

                // Other food is nipped and counted too, but only the bobber dips, notifies the
                // player and can be consumed.
                if(foodObject.name == "Bobber(Clone)")
                {
                    fishSystem.DipBobber(0.03f, 0.5f);
                    Manager<GameManager>.Instance.Player.FishNibble();

                    if (nipsTaken >= nipsRequiredForConsume)
                    {
                        bitten = true;
                        nipsTaken = 0;
                        fishSystem.EatFishFood(this, foodObject); // If the fish bit for 5 times, the player can pull it up
                        Manager<GameManager>.Instance.Player.FishBite();
                    }
                }

                nipTimer.Limit = 0.6f;
                nipReverse = true;
            }
        }

        destination = MathUtility.MapVec3Y(foodObject.transform.position, myPosition.y); 
        
        LookAt(destination, currentTurnSpeed);

        if (nipReverse)
        {
            // Speed is 0.25 / Limit units per second, so a phase lasting Limit seconds covers
            // about 0.25 units: 1.25 units per second on a 0.2 second dart, about 0.42 on the 0.6
            // second pull-back.
            cachedTransform.Translate(Vector3.forward * ((0.25f / nipTimer.Limit)) * -Time.deltaTime);
        }
        else
        {
            cachedTransform.Translate(Vector3.forward * ((0.25f / nipTimer.Limit)) * Time.deltaTime);
        }
    }
    void MoveBite()
    {
        destination = MathUtility.MapVec3Y(foodObject.transform.position, myPosition.y);

        LookAt(destination, currentTurnSpeed);

        // Snapped onto the food point each frame, then pulled back 0.75 × 0.35 = 0.2625 units
        // along its facing so it sits just behind the food.
        cachedTransform.position = destination;
        
        cachedTransform.Translate(Vector3.forward * -fishLengthToBobber * 0.75f);

        // A random yaw jitter of up to 2 degrees each frame makes the pinned fish wriggle.
        cachedTransform.eulerAngles = new Vector3(cachedTransform.eulerAngles.x, cachedTransform.eulerAngles.y + Random.Range(-2f, 2f), cachedTransform.eulerAngles.z);
    }
    public void GiveUpOnFood()
    {
        // Reset the fish
        if(bitten)
        {
            bitten = false;
        }

        // Clears the biting slot only when this fish holds it, leaving another fish's bite
        // untouched.
        if(fishSystem.FishBiting == this)
        {
            fishSystem.FishBiting = null;
            fishSystem.FishBitingItem = null;
        }

        foodDetected = false;
        eating = false;
        nipsTaken = 0;
        // Setting destination to the current position makes the next wander frame pass its arrival
        // check at once and pick a new tile.
        destination = myPosition;
        currentSpeed = Random.Range(0.3f, 0.7f);
    }
    public void CheckFood(GameObject _foodObject)
    {
        // If the player removed the food, reset the fish
        if(_foodObject == null || !_foodObject.activeInHierarchy)
        {
            // A missing or inactive candidate drops whatever food the fish was following, not only
            // a matching one.
            GiveUpOnFood();
            return;
        }

    	// Make sure to only take one food object into account
    	if(foodDetected)
    	{
            // If the registered food object is the same one, or if the food is the bobber (which is less interesting), ignore
    	    if(_foodObject == foodObject || foodObject == null || _foodObject.name == "Bobber(Clone)")
    	    {
    		    return; 
    	    }
    	}

        // Example: a fish 2.5 units away is drawn to ordinary food but not to the bobber.
        if(Vector3.Distance(myPosition, _foodObject.transform.position) < (_foodObject.name == "Bobber(Clone)" ? bobberDistance : foodDistance))
        {
            // Locking onto food restarts the approach and the nip count, even when it replaces
            // earlier food.
            eating = false;
            nipsTaken = 0;
            foodDetected = true; 
            foodObject = _foodObject; 
        }
    }
    void MoveToDestination()
    {
        LookAt(destination, currentTurnSpeed);
        
        // The fish always moves along its own facing; LookAt only turns it, so it curves toward
        // the target instead of sliding straight there.
        cachedTransform.Translate(Vector3.forward * currentSpeed * Time.deltaTime);
    }
    Vector2 FindDestination()
    {
        // Collects the free tiles among the four orthogonal neighbours; the bound checks keep
        // every choice within 1 to 78 on both axes.
        adjacentTiles.Clear();

        // Check for each surrounding tile if this is an option for the fish to move
        if (currentTile.x > 1 && 
            !fishSystem.BlockedTiles[(int)(currentTile.x - 1), (int)currentTile.y])
        {
            adjacentTiles.Add(new Vector2(currentTile.x - 1, currentTile.y));
        }
        if (currentTile.y > 1 &&
            !fishSystem.BlockedTiles[(int)currentTile.x, (int)(currentTile.y - 1)])
        {
            adjacentTiles.Add(new Vector2(currentTile.x, currentTile.y - 1));
        }
        if (currentTile.x < 78 && 
            !fishSystem.BlockedTiles[(int)(currentTile.x + 1), (int)currentTile.y])
        {
            adjacentTiles.Add(new Vector2(currentTile.x + 1, currentTile.y));
        }
        if (currentTile.y < 78 && 
            !fishSystem.BlockedTiles[(int)currentTile.x, (int)(currentTile.y + 1)])
        {
            adjacentTiles.Add(new Vector2(currentTile.x, currentTile.y + 1));
        }

        if(adjacentTiles.IsEmpty())
        {
            Debug.LogError("Fish at " + currentTile + "is stuck. No adjacent tiles are free."); 
        }
        
           
        // Give a 50% chance to keep moving in the same direction, if this is an option
        if (adjacentTiles.Contains(currentDirection + currentTile)
            && Random.Range(0, 10) < 5)
        {
            // Random.Range with ints excludes 10, so 5 of the 10 values keep the fish going
            // straight.
            return currentDirection + currentTile;
        }
            
        // Remove all tiles that will make the fish turn around
        if (adjacentTiles.Contains(new Vector2(currentDirection.y, -currentDirection.x) + currentTile) || 
            adjacentTiles.Contains(new Vector2(-currentDirection.y, currentDirection.x) + currentTile))
        {
            // The U-turn is dropped only when a side turn exists, so at a dead end the fish can
            // still reverse. Heading (1, 0) from (11, 5), the sides are (11, 4) and (11, 6) and
            // the U-turn is (10, 5). With currentDirection zero, all three checks name the current
            // tile, which is never in the list, so nothing is removed.
            if (adjacentTiles.Contains(-currentDirection + currentTile))
            {
                adjacentTiles.Remove(-currentDirection + currentTile);
            }
        }

        return adjacentTiles.RandomEntry();
    }
    void LookAt(Vector3 lookAt, float rotationSpeed)
    {
        Vector3 lookDir = lookAt - myPosition; 

        // Calculate angle on world-plane of the new destination
        float newAngle = Mathf.Atan2(lookDir.x, lookDir.z) * Mathf.Rad2Deg;

        // Update the euler angle of this fish
        cachedTransform.Rotate(new Vector3(0f, Mathf.DeltaAngle(myEulerAngles.y, newAngle) * rotationSpeed * Time.deltaTime, 0f), Space.World);
    }
}
