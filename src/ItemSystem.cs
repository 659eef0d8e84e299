using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The system of the items: the ones lying in the worlds (placed on the grid like every object)
/// and the ones the player owns, kept in the item collections (inventory, equipment, outfits, silo,
/// cabinet and the invisible quest store). Items move between the two by picking up, dropping,
/// deploying and burying.
/// </summary>
public class ItemSystem : ObjectSystem<Item>
{
	#region Variables
	/// <summary>
	/// Shells washed up per day away, up to the maximum lying on the beach at once.
	/// </summary>
	private const int SHELLS_PER_DAY = 2;
	private const int MAX_SHELLS = 6;

	private Dictionary<string, ItemCollection> collections = new Dictionary<string, ItemCollection>();
	private ItemCollection inventory;
	private ItemCollection equipment;
	private ItemCollection outfits;
	private ItemCollection silo;
	private ItemCollection cabinet;
	private ItemCollection invisible;

	private Vector3 targetPosition;
	#endregion

	#region Properties
	public new ItemResources Resources
	{
		get { return resources as ItemResources; }
	}

	/// <summary>
	/// Every collection by its ID, which is also its key in the save data.
	/// </summary>
	public Dictionary<string, ItemCollection> Collections { get { return collections; } }
	public ItemCollection Inventory { get { return inventory; } }
	public ItemCollection Equipment { get { return equipment; } }
	public ItemCollection Outfits { get { return outfits; } }
	public ItemCollection Silo { get { return silo; } }
	public ItemCollection Cabinet { get { return cabinet; } }
	public ItemCollection Invisible { get { return invisible; } }

	/// <summary>
	/// Where the item of the running drop, deploy, farm or bury action goes.
	/// </summary>
	public Vector3 TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}
	#endregion

	#region Functions
	public override void Initialize(ObjectResources<Item> _resources)
	{
		base.Initialize(_resources);

		collections.Clear();
		inventory = AddCollection(new ItemCollection("Inventory", this, 30));
		equipment = AddCollection(new ItemCollection("Equipment", this));
		outfits = AddCollection(new ItemCollection("Outfits", this));
		silo = AddCollection(new ItemCollection("Silo", this, 0, 20));
		cabinet = AddCollection(new ItemCollection("Cabinet", this, 0, 0, true));
		invisible = AddCollection(new ItemCollection("Invisible", this));
	}

	private ItemCollection AddCollection(ItemCollection collection)
	{
		collections.Add(collection.ID, collection);
		return collection;
	}

	/// <summary>
	/// A new island has a few shells on its beach.
	/// </summary>
	public override void NewGame()
	{
		SpawnShells(MAX_SHELLS);
	}

	/// <summary>
	/// Shells wash up while the player is away.
	/// </summary>
	public override void HandleInactivity()
	{
		if (!TimeData.IsToday(HandleData.LastLoadDate))
		{
			int days = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime);
			SpawnShells(days * SHELLS_PER_DAY);
		}
	}

	/// <summary>
	/// Places up to amount shell items on free land tiles next to the water, while fewer than
	/// MAX_SHELLS lie there.
	/// </summary>
	private void SpawnShells(int amount)
	{
		List<Item> shells = new List<Item>();
		foreach (ObjectResourceData<Item> data in resources.Objects.Values)
		{
			if (data.Component.CurrentStage.CollectableData != null && data.Component.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell)
			{
				shells.Add(data.Component);
			}
		}

		if (shells.IsEmpty())
		{
			return;
		}

		amount = Mathf.Min(amount, MAX_SHELLS - objects.FindAll(i => i.CurrentStage.IsSpawnedShell).Count);

		WorldData worldData = Manager<GameManager>.Instance.ExteriorWorldData;
		for (int i = 0, tries = 0; i < amount && tries < amount * 50; tries++)
		{
			int x = Random.Range(0, Constants.WORLD_SIZE_WIDTH);
			int z = Random.Range(0, Constants.WORLD_SIZE_HEIGHT);

			if (IsFreeTile(x, z, 0) && worldData.GroundLayer[x, z] != WorldData.GroundType.EMPTY && !worldData.IsWaterAt(x, z) && worldData.getNearWaterTile(x, z, 1) != Vector3.zero)
			{
				Item shell = CreateItem(shells.RandomEntry().ID, x, z);
				shell.CurrentStage.CollectableData.IsSpawned = true;
				i++;
			}
		}
	}

	#region World
	/// <summary>
	/// A new item carries its model from the start, so its materials and textures can be read at
	/// once (the house's floors and walls take theirs before they are placed).
	/// </summary>
	public override Item CreateObject(string id, bool fromData = false, bool storeObject = false)
	{
		Item item = base.CreateObject(id, fromData, storeObject);
		if (item != null)
		{
			item.CreateItemAppearence();
		}
		return item;
	}

	/// <summary>
	/// Makes an item and places it on tile x, z of the world on the layer.
	/// </summary>
	public Item CreateItem(string id, int x, int z, int layer = 0, bool fromData = false, bool animate = false)
	{
		Item item = CreateObject(id, x, z, layer, fromData);

		if (item != null && animate)
		{
			GameResources.InitAnimation("gui_scalewobble", AnimateObject.AnimationMode.DestroyAnimation, item.gameObject, Vector3.zero, 0f);
		}
		return item;
	}

	/// <summary>
	/// Items show their model in the world and take their own offset, angles and scale on the
	/// tile.
	/// </summary>
	public override void PlaceObject(Item item, int x, int z, int layer)
	{
		WorldData worldData = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer).WorldData;
		ObjectTileData tile = worldData.IsValid(x, z) ? worldData.ObjectTileDataLayer[x, z] : null;
		Item surface = tile != null && tile.IsFlatSurface && item.CurrentStage.WorldData.IsPlacable ? tile.EntityObject.Item : null;

		base.PlaceObject(item, x, z, layer);

		item.CreateItemAppearence();
		item.UpdateAppearance();
		item.CachedTransform.position = GridToWorld(x, z, layer) + item.CachedTransform.localPosition;

		// An item set on a flat surface lies on top of it, linked to it; the tile stays the
		// surface's.
		if (surface != null && surface != item)
		{
			worldData.ObjectTileDataLayer[x, z] = tile;
			item.CurrentStage.WorldData.UpdateLinkedItem(surface, item);
			item.CachedTransform.position += new Vector3(0f, surface.CurrentStage.WorldData.SurfaceOffset, 0f);
		}
	}

	/// <summary>
	/// Turns the item a quarter to the right on its tile.
	/// </summary>
	public void RotateItem(Item item)
	{
		if (item == null)
		{
			return;
		}

		item.Rotation = item.Rotation + 1;

		Vector3 angles = item.CurrentStage.WorldData.TransformData.EulerAngles;
		item.CachedTransform.eulerAngles = angles - new Vector3(0f, Mathf.FloorToInt(angles.y / 90f) * 90f, 0f) + new Vector3(0f, item.Rotation * 90f, 0f);

		if (item.World3D != null)
		{
			Manager<AstarManager>.Instance.UpdateGraph(item.World3D.World, item.CenterPosition, Vector3.one, 0.05f);
		}
	}

	/// <summary>
	/// Takes one of the item out of its collection and puts it on the grid at TargetPosition, in
	/// the player's world. An item with more stacks stays in the collection and a new one is
	/// dropped. Null when the tile may take no item.
	/// </summary>
	public Item DropItem(Item item)
	{
		int layer = Manager<GameManager>.Instance.Player.WorldLayer;
		int x = GridData.SanitizeX(targetPosition.x, layer);
		int z = GridData.SanitizeZ(targetPosition.z, layer);

		// Nothing is dropped where nothing may lie (off the grid, in water, on an object).
		if (!GridData.CheckLocation("Dropping", layer, x, z))
		{
			return null;
		}

		if (item != null && item.Data.Collection != null && item.Data.Collection.Objects.Contains(item))
		{
			Manager<MenuManager>.Instance.QuickInventory.RemoveItem(item);
		}

		Item dropped = TakeOne(item);
		if (dropped == null)
		{
			return null;
		}

		PlaceObject(dropped, x, z, layer);
		HandleData.SaveGame();
		return dropped;
	}

	/// <summary>
	/// Puts the item to use at TargetPosition: a floor or wallpaper covers the room of the house
	/// there (the one it replaces goes back to the inventory), a seed or bulb becomes its plant
	/// there; any other item is set down like a drop.
	/// </summary>
	public void DeployItem(Item item)
	{
		if (item == null)
		{
			return;
		}

		if (item.CurrentStage.IsDeployable)
		{
			RoomData room = Manager<DataManager>.Instance.PlayerData.House.GetRoomData(targetPosition);
			if (room != null)
			{
				if (item.CurrentStage.DecorationData.DecorationType == ItemDecorationData.DecorationTypes.Wallpaper)
				{
					room.WallDeployer = item;
				}
				else
				{
					room.FloorDeployer = item;
				}
				HandleData.SaveGame();
			}
		}
		else if (item.CurrentStage.WorldData.CreatesPlant)
		{
			int layer = Manager<GameManager>.Instance.Player.WorldLayer;
			Plant plant = Manager<GameManager>.Instance.PlantSystem.CreateObject(item.CurrentStage.WorldData.PlantCreatedID, GridData.SanitizeX(targetPosition.x, layer), GridData.SanitizeZ(targetPosition.z, layer), layer);

			if (plant != null)
			{
				item.RemoveObject(true);
				HandleData.SaveGame();
			}
		}
		else
		{
			DropItem(item);
		}
	}

	/// <summary>
	/// Buries one of the item in the open hole at TargetPosition; the hole closes over it. A bulb
	/// is planted there instead: the hole gives way to its plant, which grows after its time.
	/// </summary>
	private bool BuryItem(Item item)
	{
		WorldData worldData = Manager<GameManager>.Instance.ExteriorWorldData;
		int x = Mathf.RoundToInt(targetPosition.x);
		int z = Mathf.RoundToInt(targetPosition.z);

		if (!worldData.IsValid(x, z) || worldData.ObjectTileDataLayer[x, z] == null || worldData.ObjectTileDataLayer[x, z].HoleObject == null || worldData.ObjectTileDataLayer[x, z].HoleObject.BuriedItem != null)
		{
			return false;
		}

		Hole hole = worldData.ObjectTileDataLayer[x, z].HoleObject;
		if (item != null && item.CurrentStage.WorldData.CreatesPlant)
		{
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Bury, Objective.UpdateTypes.Add, item);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Bury, DailyChallengeObjective.UpdateTypes.Add, 1, item);
			hole.RemoveObject(true);
			DeployItem(item);
			return true;
		}

		Item buried = TakeOne(item);
		if (buried == null)
		{
			return false;
		}

		buried.World3D = hole.World3D;
		buried.CachedTransform.parent = hole.World3D.ObjectHolder;
		buried.CachedTransform.position = hole.CachedTransform.position;
		buried.CurrentStage.WorldData.Buried = true;
		objects.SafelyAdd(buried);

		hole.BuriedItem = buried;
		hole.CloseHole();

		Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Bury, Objective.UpdateTypes.Add, buried);
		Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Bury, DailyChallengeObjective.UpdateTypes.Add, 1, buried);
		HandleData.SaveGame();
		return true;
	}

	/// <summary>
	/// One of the item, taken out of its collection: the item itself, or a new one when more
	/// stacks stay behind.
	/// </summary>
	private Item TakeOne(Item item)
	{
		if (item == null)
		{
			return null;
		}

		ItemCollection collection = item.Data.Collection;
		if (collection == null || !collection.Objects.Contains(item))
		{
			return item;
		}

		collection.RemoveObject(item, 1, true);
		return collection.Objects.Contains(item) ? CreateObject(item.ID) : item;
	}

	/// <summary>
	/// Starts the player's action with the item on the target: with the animation the player
	/// carries it out, without it happens at once. False when the item may not be used for it.
	/// </summary>
	public bool StartAction(Item item, Character.Actions action, Vector3 _targetPosition, bool useAnimation = false, bool fromQuickInventory = false)
	{
		if (item == null || item.CurrentStage.IsLockedAction(action))
		{
			return false;
		}

		targetPosition = _targetPosition;

		// A floor or wallpaper is not set down but covers the room.
		if (action == Character.Actions.Dropping && item.CurrentStage.IsDeployable)
		{
			action = Character.Actions.Deploying;
		}

		if (useAnimation)
		{
			return Manager<GameManager>.Instance.Player.CharacterActions.StartAction(action, item);
		}

		switch (action)
		{
			case Character.Actions.Dropping:
				return DropItem(item) != null;
			case Character.Actions.Burying:
				return BuryItem(item);
			case Character.Actions.Deploying:
				DeployItem(item);
				return true;
			default:
				return Manager<GameManager>.Instance.Player.CharacterActions.HandleAction(action, item);
		}
	}

	/// <summary>
	/// Bury actions go through here from the player's action handler.
	/// </summary>
	public bool HandleBurying(Item item)
	{
		return BuryItem(item);
	}

	/// <summary>
	/// Uses an item as its kind implies: fish food is thrown in the water where the player fishes,
	/// a floor or wallpaper covers the room the player stands in, a seed or bulb is sown on the
	/// farm land next to the player, and anything else the player may drop is set down on a free
	/// tile next to the player.
	/// </summary>
	public void UseItem(Item item)
	{
		if (item == null)
		{
			return;
		}

		Player player = Manager<GameManager>.Instance.Player;
		if (item.CurrentStage.IsFishingFood)
		{
			Manager<GameManager>.Instance.FishSystem.UseFishFood(TakeOne(item));
		}
		else if (item.CurrentStage.IsDeployable)
		{
			StartAction(item, Character.Actions.Deploying, player.CachedTransform.position, true);
		}
		else if (item.CurrentStage.IsFarmable && player.Outside)
		{
			UseAt(item, Character.Actions.Farming, "Farming");
		}
		else if (item.CurrentStage.IsDroppable)
		{
			UseAt(item, Character.Actions.Dropping, "Free");
		}
	}

	/// <summary>
	/// Starts the action with the item on the tile next to the player that suits the filter; the
	/// player is told when there is none.
	/// </summary>
	private void UseAt(Item item, Character.Actions action, string filter)
	{
		Player player = Manager<GameManager>.Instance.Player;
		Vector3 target = GridData.GetGridLocation(player.WorldLayer, player.CachedTransform, filter);
		if (target == Vector3.zero)
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.NoDropLocation);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage");
			return;
		}
		StartAction(item, action, target, true);
	}

	/// <summary>
	/// Removes the item from the world or its collection.
	/// </summary>
	public override void RemoveObject(Item item, bool destroy = false, string particleID = "", Vector3 particleOffset = default(Vector3))
	{
		if (item == null)
		{
			return;
		}

		if (item.CurrentStage.WorldData.LinkedItem != null)
		{
			item.CurrentStage.WorldData.RemoveLinkedItem();
		}

		base.RemoveObject(item, destroy, particleID, particleOffset);
	}
	#endregion

	#region Collections
	/// <summary>
	/// The collection the item type belongs in; null for an unknown ID, or when showMessage is set
	/// and the stacks do not fit (the player is told).
	/// </summary>
	public ItemCollection GetCollection(string id, int stacks, bool showMessage)
	{
		Item resource = Resources.GetItem(id);
		if (resource == null)
		{
			return null;
		}

		ItemCollection collection = resource.Data.Collection;
		if (showMessage && collection != null && collection.ReachedMax(id, stacks))
		{
			collection.ReachedMaxMessage(FeedbackMessage.MessageTypes.InventoryFull, stacks);
			return null;
		}
		return collection;
	}

	/// <summary>
	/// Whether the player owns as many of the item as there can be: equipment and outfits exist
	/// once.
	/// </summary>
	public bool ReachedMaximumObjects(string id)
	{
		Item resource = Resources.GetItem(id);
		if (resource == null)
		{
			return true;
		}

		ItemCollection collection = resource.Data.Collection;
		return (collection == equipment || collection == outfits) && collection.Objects.Exists(i => i.ID == id);
	}

	/// <summary>
	/// Gives the player stacks of the item, in its own collection, or in the cabinet with store.
	/// When they do not fit nothing is made and, unless silent, the player gets the message.
	/// </summary>
	public Item CreateStoredItem(string id, int stacks = 1, bool store = false, bool silent = false, bool updateObjective = true, FeedbackMessage.MessageTypes messageType = FeedbackMessage.MessageTypes.ItemTransferred)
	{
		ItemCollection collection = store ? cabinet : GetCollection(id, stacks, false);
		if (collection == null)
		{
			return null;
		}

		if (collection.ReachedMax(id, stacks))
		{
			if (!silent)
			{
				collection.ReachedMaxMessage(messageType, stacks);
			}
			return null;
		}

		return collection.CreateObject(id, stacks, false, updateObjective);
	}

	/// <summary>
	/// Puts a world item into its collection (it leaves the world). The item that holds it
	/// afterwards is returned: the same one, or the stack it joined.
	/// </summary>
	public Item StoreItem(Item item)
	{
		if (item == null)
		{
			return null;
		}

		if (objects.Contains(item))
		{
			base.RemoveObject(item, false);
		}
		item.World3D = null;
		item.CurrentStage.WorldData.Buried = false;

		ItemCollection collection = item.Data.Collection;
		if (collection == null)
		{
			return item;
		}

		Item stored = collection.StoreObject(item, true, true);
		HandleData.SaveGame();
		return stored;
	}

	/// <summary>
	/// Moves stacks of the item from one collection to another; with createNew they become a new
	/// object there, otherwise they join the first stack of the item in the target.
	/// </summary>
	public bool TransferObject(ItemCollection origin, ItemCollection target, Item item, int stacks, bool inventoryMode, bool createNew = true)
	{
		if (target.ReachedMax(item.ID, stacks))
		{
			target.ReachedMaxMessage(FeedbackMessage.MessageTypes.InventoryFull, stacks);
			return false;
		}

		if (createNew)
		{
			origin.RemoveObject(item, stacks, false);
			target.CreateObject(item.ID, stacks, false, false);
		}
		else
		{
			Item existing = target.StackObject(item.ID, false);
			if (existing == null)
			{
				return false;
			}

			origin.RemoveStacks(item, stacks);
			target.AddStacks(existing, stacks);
		}

		HandleData.SaveGame();
		return true;
	}
	#endregion

	#region Purchase
	/// <summary>
	/// Buys the item for the amount of the currency; false when the player cannot pay.
	/// </summary>
	public bool PurchaseItem(Item item, Currency.Types currencyType, int amount)
	{
		if (!Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount, false))
		{
			return false;
		}

		HandlePurchase(item, false);
		return true;
	}

	/// <summary>
	/// Gives a bought item to the player and saves. A rewarded item (won by watching an ad) is
	/// handed over the same way; only the payment was skipped.
	/// </summary>
	public Item HandlePurchase(Item item, bool rewarded)
	{
		Item purchased = item.Purchase();

		HandleData.SaveGame();
		return purchased;
	}
	#endregion

	#region Quests
	/// <summary>
	/// Gives the player stacks of a quest item; they stay reserved for the quest, usable only by
	/// the given action.
	/// </summary>
	public Item CreateQuestItem(string id, int stacks, Character.Actions action = Character.Actions.None)
	{
		Item item = CreateStoredItem(id, stacks, false, true, false, FeedbackMessage.MessageTypes.ItemTransferredForQuest);
		if (item == null)
		{
			return null;
		}

		item.CurrentStage.InventoryData.QuestStacks += stacks;
		if (action != Character.Actions.None)
		{
			item.CurrentStage.InventoryData.AddQuestAction(action, stacks);
		}
		return item;
	}

	/// <summary>
	/// Uses up stacks of a quest item: they leave the quest reservation and the collection. On
	/// completion the whole reservation goes.
	/// </summary>
	public void RemoveQuestItem(string id, int stacks, Character.Actions action, bool completed = false)
	{
		Item resource = Resources.GetItem(id);
		ItemCollection collection = resource != null ? resource.Data.Collection : null;
		Item item = collection != null ? collection.Objects.Find(i => i.ID == id && i.CurrentStage.InventoryData.QuestStacks.IsPositive()) : null;
		if (item == null)
		{
			return;
		}

		ItemInventoryData inventoryData = item.CurrentStage.InventoryData;
		int removed = Mathf.Min(stacks, inventoryData.QuestStacks);
		inventoryData.QuestStacks = completed ? 0 : inventoryData.QuestStacks - removed;
		if (action != Character.Actions.None)
		{
			inventoryData.AddQuestAction(action, -removed);
		}

		if (collection.RemoveObject(item, removed, false))
		{
			RemoveObject(item, true);
		}
	}

	/// <summary>
	/// A quest item must hold at least the stacks its quest reserves; missing stacks are given
	/// back.
	/// </summary>
	public void ValidateQuestItems()
	{
		foreach (ItemCollection collection in collections.Values)
		{
			foreach (Item item in collection.Objects)
			{
				int missing = item.CurrentStage.InventoryData.QuestStacks - item.CurrentStage.InventoryData.Stacks;
				if (missing.IsPositive())
				{
					collection.AddStacks(item, missing);
				}
			}
		}
	}
	#endregion
	#endregion
}
