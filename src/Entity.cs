/*
 * Base component for placed objects. It holds the serialized type, category, state and interaction
 * property, and it routes interaction either to virtual hooks or to the player's character
 * actions. Awake sets layer 11 and builds the cached transform and the floater and collision data;
 * lazy getters build these too if they are read first. Trigger contact from layer 10 adds the
 * entity to the player's colliding list or removes it. Loading and saving share one Hashtable:
 * SetData stores the table and applies it, and GetData writes ID, position, layer and subclass
 * values back into that same table.
 */
using UnityEngine;
using System.Collections;

public class Entity : MonoBehaviour
{
	public enum Types
	{
		Entity = 0,
		Player,
		NPC,
		Item,
		Plant,
		Structure,
		Collectable,
		Hole
	}

	public enum Categories
	{
		Miscellaneous = 0,
		Cobweb,
		Rock,
		Mailbox,
		TutorialSign,
		NoteSign,
		BulletinBoard
	}

	public enum States
	{
		Static = 0,
		Cleanable,
		Damageable
	}

	public enum Properties
	{
		None = 0,
		Read,
		Talk,
		Activate,
		Buy,
		PickUp,
		Destroy,
		Harvest,
		Shake,
		Door,
		Move
	}

	[SerializeField]
	protected Types type = Types.Entity;
	[SerializeField]
	protected Categories category = Categories.Miscellaneous;
	[SerializeField]
	protected States state = States.Static;
	[SerializeField]
	protected Properties property = Properties.None;

	[SerializeField]
	private string id = string.Empty;
	[SerializeField]
	private float floaterOffset = 1f;
	[SerializeField]
	private int hitPoints = 1;

	/// <summary>
	/// Quarter turns; SetData turns this into a y angle of rotation * 90 degrees.
	/// </summary>
	protected int rotation = 0;

	private int damageTaken = 0;

	private FloaterData floaterData = null;
	protected CollisionData collisionData = null;

	private float distanceToPlayer = 0f;

	private World3D world3D = null;

	protected Item item = null;
	protected Plant plant = null;
	protected NPC npc = null;
	protected Structure structure = null;

	protected Transform cachedTransform = null;

	protected Entity targetEntity = null;
	private bool informationToggled = false;
	private bool inactive = false;

	protected GameEvent gameEvent = null;
	protected bool eventCreator = false;
	
	public string ID
	{
		get { return GetID(); }
		set { id = value; }
	}

	public Types Type
    {
        get { return type; }
		set { type = value; }
    }

	public Categories Category
    {
        get { return category; }
		set { category = value; }
	}
	public States State
    {
        get { return state; }
		set { state = value; }
	}

    /// <summary>
    /// Uppercase cache of the property name. A serialized property value bypasses the setter, so
    /// the cache can still be empty on first read.
    /// </summary>
    private string propertyName = string.Empty;
	public Properties Property
    {
        get { return property; }
        set
        {
            // Recomputes only on a change, e.g. setting Door caches DOOR.
            if(property != value)
            {
                property = value;
                propertyName = property.ToString().ToUpper();
            }
        }
    }
    public virtual void OverrideProperty(){ }

	public float FloaterOffset
	{
		get { return GetFloaterOffset(); }
		set { floaterOffset = value; }
	}

	public Vector3 CenterPosition
	{
		get { return GetCenterPosition(); }
	}

	public int HitPoints
	{
		get { return hitPoints; }
		set { hitPoints = value; }
	}

	public int Rotation
	{
		get { return rotation; }
		// Wraps 4 to 7 back to 0 to 3, e.g. 5 becomes 1.
		set { rotation = (value > 3) ? value - 4 : value; }
	}

	public int DamageTaken
	{
		get { return damageTaken; }
		set { damageTaken = value; }
	}

	public string PropertyName
	{
		get 
        {
            // Subclasses may change the property in this hook before the name is read; an empty
            // cache is then filled from the current property.
            OverrideProperty();

            if (propertyName == string.Empty)
            {
                propertyName = property.ToString().ToUpper();
            }
            
            return propertyName;
        }
	}

	public FloaterData FloaterData
	{
		get
		{
			// Awake also builds this; the check covers reads that come before Awake.
			if (floaterData == null)
			{
				floaterData = new FloaterData(this);
			}
			return floaterData;
		}
	}

	public CollisionData CollisionData
	{
		get
		{
			if (collisionData == null)
			{
				collisionData = new CollisionData(this);
			}
			return collisionData;
		}
	}

	public float DistanceToPlayer
	{
		get { return distanceToPlayer; }
		set { distanceToPlayer = value; }
	}

	public World3D World3D
	{
		get { return world3D; }
		set { world3D = value; }
	}
	public int WorldLayer
	{
		// An entity with no world counts as layer 0.
		get { return (world3D != null) ? world3D.Layer : 0; }
	}

    public Item Item
    {
		get { return item; }
		set { item = value; }
    }
	public Plant Plant
	{
		get { return plant; }
	}
	public NPC NPC
	{
		get { return npc; }
	}
	public Structure Structure
	{
		get { return structure; }
	}
	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
		
	}

	public Entity TargetEntity
	{
		get { return targetEntity; }
		set { targetEntity = value; }
	}

	public System.Collections.Hashtable SaveData
	{
		get { return saveData; }
		set { saveData = value; }
	}

	public bool InformationToggled
	{
		get { return informationToggled; }
		set { informationToggled = value; }
	}
	
	public string Path
	{
		get { return GetPath(); }
	}

	public bool Outside
	{
		// An entity with no world counts as Outside and not Inside.
		get { return (world3D == null || world3D.World == World3D.Worlds.World) ? true : false; }
	}
	public bool Inside
	{
		get { return (world3D != null && world3D.World != World3D.Worlds.World) ? true : false; }
	}

	public bool IgnoreDistance
    {
        // NPCs and entities with Buy or Read ignore distance, whatever else they are.
        get { return (type == Types.NPC) || (property == Properties.Buy) || (property == Properties.Read); }
    }

	public bool Inactive 
	{ 
		get 
		{ 
			return inactive; 
		} 
		set 
		{  
			// Acts only on a real change. Once the game is ready, it also refreshes the player's
			// target entities and area indicators.
			if (inactive != value)
			{
				inactive = value;
				if(Manager<GameManager>.Instance.GameIsReady)
				{
					Manager<GameManager>.Instance.Player.UpdateTargetEntities();
					Manager<GameManager>.Instance.Player.AreaIndicators.UpdateIndicators(true);
				}
			}
		} 
	}
	
	public string LocalizedPath
	{
		get { return GetLocalizedPath();
		}
	}

	protected virtual bool IsInteractable()
	{
		// Inactive entities and those with no property are never interactable. A bulletin board
		// also needs filled start-of-game messages, and nothing can be used during a camera
		// transition or while the player talks.
		if(!inactive && property != Properties.None)
        {
            if (category != Categories.BulletinBoard || Manager<StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.IsFilled())
            {
                if (Manager<GameManager>.Instance.CameraSystem.IsTransitioning == false && Manager<GameManager>.Instance.Player.IsTalking == false)
                {
					// Outside the intro tutorial this is true. During it, the tutorial must be
					// active and list this property, e.g. with only Read listed, a PickUp entity
					// returns false.
					return (!Manager<TutorialManager>.Instance.IntroTutorial || (Manager<TutorialManager>.Instance.IsTutorialActive && Manager<TutorialManager>.Instance.CurrentProperties.Contains(property)));
                }
            }
        }

		return false;
    }

	public bool Interactable
	{
		get
		{
			return IsInteractable();
		}
	}

	public GameEvent GameEvent
	{
		get { return gameEvent; }
		set { gameEvent = value; }
	}

	public string GameEventID
	{
		get { return gameEventID; }
		set { gameEventID = value; }
	}

	public bool EventCreator
	{
		get { return eventCreator; }
		set { eventCreator = value; }
	}

	protected virtual void Awake()
	{
		gameObject.layer = 11;
		cachedTransform = transform;
		floaterData = new FloaterData(this);
		collisionData = new CollisionData(this);
	}

	public virtual void Initialize(bool fromData = false, bool storeObject = false) { }
	protected void InitializeStageObjects(params Transform[] stageObjects)
	{
		// Null entries are skipped; each object is parented under this entity, reset locally and
		// hidden.
		for (int i = 0; i < stageObjects.Length; i++)
		{
			InitializeStageObject(stageObjects[i]);
		}
	}
	protected void InitializeStageObject(Transform stageObject)
	{
		if (stageObject != null)
		{
			stageObject.parent = CachedTransform;
			stageObject.ResetLocal();
			stageObject.gameObject.SetActive(false);
		}
	}
	public virtual void UpdateAppearance() { }

	public virtual void Interact(GameObject origin = null)
	{
		// Read, Talk, Buy and Door go to virtual hooks, and Shake, PickUp, Destroy and Harvest
		// start the matching player action on this entity. None, Activate and Move do nothing
		// here.
		switch (property)
		{
			case Properties.Read:
				Read();
				break;
			case Properties.Talk:
				Talk();
				break;
			case Properties.Buy:
				Buy();
				break;
            case Properties.Door:
                EnterBuilding(origin);
                break;
            case Properties.Shake:
                Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.Shaking, this);
                break;
			case Properties.PickUp:
				Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.PickingUp, this);
				break;
			case Properties.Destroy:
				Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.Destroying, this);
				break;
            case Properties.Harvest:
                Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.Harvesting, this);
                break;
		}
	}

	public virtual void StopInteraction(GameObject origin = null)
	{
		// Only Talk has a stop step.
		switch(property)
        {
            case Properties.Talk:
                StopTalking();
                break;
        }
	}

	public virtual void Read()
	{
		switch (category)
		{
			case Categories.BulletinBoard:
				Manager<MenuManager>.Instance.Set<Popup>("StartOfGameMessagePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				break;
			default:
				// Other categories pass the read on to targetEntity and do nothing if none is set.
				if (targetEntity != null)
				{
					targetEntity.Read();
				}
				break;
		}
	}

	protected virtual void Buy()
	{
        (Manager<MenuManager>.Instance.Get<Menu>("BuyItemMenu") as BuyItemMenu).UpdateItem(item);
        // The item is handed to the menu before the menu is opened.
        Manager<MenuManager>.Instance.Set<Menu>("BuyItemMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }

	protected virtual void Talk() { }

	protected virtual void StopTalking() { }

	protected virtual void EnterBuilding(GameObject origin = null) { }

    public Vector2 DataPosition
    {
        get { return new Vector2(DataPositionX, DataPositionZ); }
    }

    public int DataPositionX
    {
        // Reads the cachedTransform field directly, so Awake must already have run; x is sanitized
        // against the entity's world layer.
        get { return GridData.SanitizeX(cachedTransform.position.x, WorldLayer); }
    }

    public int DataPositionZ
    {
        get { return GridData.SanitizeZ(cachedTransform.position.z, WorldLayer); }
    }

	public virtual string GetID()
	{
		return id;
	}

	public virtual string GetPath()
	{
		return string.Empty;
	}

	public virtual string GetLocalizedPath()
	{
		return string.Empty;
	}

	public virtual float GetFloaterOffset()
	{
		return floaterOffset;
	}

	public virtual Vector3 GetCenterPosition()
	{
		return cachedTransform.position;
	}

	public virtual void Enable()
	{
		gameObject.SetActive(true);
	}

	public virtual void Disable()
	{
		gameObject.SetActive(false);
	}

    public void EnableCollider()
    {
        gameObject.GetComponent<Collider>().enabled = true;
    }

    public void DisableCollider()
    {
        gameObject.GetComponent<Collider>().enabled = false;
    }

	/// <summary>
	/// One table serves loading and saving, so loaded keys stay in it unless GetData overwrites
	/// them.
	/// </summary>
	protected Hashtable saveData = new Hashtable();
	protected string localizedPath = string.Empty;
	protected string gameEventID = string.Empty;

	public virtual void RemoveObject(bool destroy = false, bool updateObjective = true, string particleID = "", Vector3 particleOffset = new Vector3())
    {
		// With updateObjective set, the removal counts as a Destroy for quests and adds 1 to daily
		// challenge Destroy objectives before the entity system removes the entity.
		if (updateObjective)
		{
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Destroy, Objective.UpdateTypes.Add, this);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Destroy, DailyChallengeObjective.UpdateTypes.Add, 1, this);
		}
        Manager<GameManager>.Instance.EntitySystem.RemoveObject(this, destroy, particleID, particleOffset);
	}

	protected virtual void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.layer == 10)
		{
			Manager<GameManager>.Instance.Player.CollidingEntities.SafelyAdd(this);
		}
	}

	protected virtual void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.layer == 10)
		{
			Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(this);
		}
	}

    public void SetData(Hashtable _saveData)
    {
        // The table is replaced first, so subclass SetData overrides read the new values.
        saveData = _saveData;
        SetData();
    }

    protected virtual void SetData()
    {
		// Assigns the field directly and skips the Rotation wrap; e.g. a stored 3 turns the
		// transform to 270 degrees on y.
		rotation = HandleData.StringToInt(0, saveData.Get("Rotation"));
		cachedTransform.eulerAngles = new Vector3(0, rotation * 90, 0);
		damageTaken = HandleData.StringToInt(0, saveData.Get("DamageTaken"));
    }

	public virtual Hashtable GetData()
	{
		// The returned table is the entity's own saveData and not a separate copy.
		saveData.Set("ID", ID);
		
		if(type != Types.Structure) // Structures set their own position and layer var
		{
			// Y holds the z grid coordinate. Each value is passed with a greater-than-zero
			// condition, as rotation and damage are in AddSpecificData.
			saveData.SetIf("X", DataPositionX, DataPositionX > 0);
			saveData.SetIf("Y", DataPositionZ, DataPositionZ > 0);
			saveData.SetIf("Layer", WorldLayer, WorldLayer > 0);
		}
		
		// Subclasses add their own keys in this hook after the shared ones.
		AddSpecificData();
        return saveData;
	}

    public virtual void AddSpecificData()
    {
		saveData.SetIf("Rotation", rotation, rotation > 0);
		saveData.SetIf("DamageTaken", damageTaken, damageTaken > 0);
    }
}
