using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fish around the island and the fishing with the rod. Fish swim over the free water tiles;
/// a cast puts the bobber in the water, and fish near it nibble and finally bite. While a fish
/// bites (BITE_TIME) the player can reel it in; a missed bite leaves a short last chance, after
/// which the fish gets away. Fish food thrown in draws fish from farther away.
/// </summary>
public class FishSystem : SavableHashtableSystem
{
	#region Variables
	private const int FISH_COUNT = 12;
	private const float BITE_TIME = 2f;
	private const float LAST_CHANCE_TIME = 2f;
	private const float FOOD_CHECK_TIME = 0.25f;
	private const float WATER_HEIGHT = -0.05f;

	private const string FISH_PATH = "Prefabs/Objects/Animals/Fish";
	private const string BOBBER_PATH = "Prefabs/Objects/Fishing/Bobber";

	private bool[,] blockedTiles = new bool[Constants.WORLD_SIZE_WIDTH, Constants.WORLD_SIZE_HEIGHT];
	private List<Vector2> waterTiles = new List<Vector2>();
	private List<GameObject> fishPrefabs = new List<GameObject>();
	private List<Fish> activeFish = new List<Fish>();

	private Transform bobber;
	private GameObject fishFoodObject;
	private Item fishfoodUsed;
	private bool fishing;

	private Fish fishBiting;
	private Item fishBitingItem;
	private float biteEndTime;
	private float lastChanceEndTime;
	private CatchFishBarFloater catchFishBarFloater;

	private bool hasRewardedVideo;
	private bool watchingFishAd;
	private bool caughtFishWithAd;
	private int caughtFishInSession;
	private int caughtFishToday;
	#endregion

	#region Properties
	public bool[,] BlockedTiles { get { return blockedTiles; } }

	/// <summary>
	/// The bobber of the cast rod.
	/// </summary>
	public Transform Bobber
	{
		get
		{
			// Made on first use and kept hidden until a cast lands, as the indicator follows it
			// from the cast on.
			if (bobber == null)
			{
				GameObject prefab = Resources.Load(BOBBER_PATH) as GameObject;
				GameObject bobberObject = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Bobber(Clone)");
				bobberObject.name = "Bobber(Clone)";
				bobberObject.SetActive(false);
				bobber = bobberObject.transform;
			}
			return bobber;
		}
	}

	/// <summary>
	/// The fish food thrown in that fish have not eaten yet.
	/// </summary>
	public Item FishfoodUsed { get { return fishfoodUsed; } }

	public Fish FishBiting
	{
		get { return fishBiting; }
		set { fishBiting = value; }
	}

	/// <summary>
	/// The item the biting fish turns into when it is caught.
	/// </summary>
	public Item FishBitingItem
	{
		get { return fishBitingItem; }
		set { fishBitingItem = value; }
	}

	public CatchFishBarFloater CatchFishBarFloater { get { return catchFishBarFloater; } }

	/// <summary>
	/// A fish bites right now, so reeling in catches it.
	/// </summary>
	public bool CaughtFish { get { return fishBiting != null && Time.time < biteEndTime; } }

	/// <summary>
	/// The bite was just missed; stopping now offers the catch for an ad or pearls.
	/// </summary>
	public bool LastChance { get { return fishBiting != null && Time.time >= biteEndTime && Time.time < lastChanceEndTime && Manager<DataManager>.Instance.Options.AdLastChance; } }

	public bool HasRewardedVideo
	{
		get { return hasRewardedVideo; }
		set { hasRewardedVideo = value; }
	}

	public bool WatchingFishAd
	{
		get { return watchingFishAd; }
		set { watchingFishAd = value; }
	}

	public bool CaughtFishWithAd
	{
		get { return caughtFishWithAd; }
		set { caughtFishWithAd = value; }
	}

	public int CaughtFishInSession { get { return caughtFishInSession; } }
	#endregion

	#region Functions
	/// <summary>
	/// Finds the water tiles of the island and lets the fish loose. Repeated calls do nothing.
	/// </summary>
	public void Init()
	{
		if (waterTiles.IsFilled())
		{
			return;
		}

		WorldData worldData = Manager<GameManager>.Instance.ExteriorWorldData;
		for (int x = 0; x < Constants.WORLD_SIZE_WIDTH; x++)
		{
			for (int z = 0; z < Constants.WORLD_SIZE_HEIGHT; z++)
			{
				blockedTiles[x, z] = !worldData.IsWaterAt(x, z) || worldData.BordersBridge(x, z);
				if (!blockedTiles[x, z])
				{
					waterTiles.Add(new Vector2(x, z));
				}
			}
		}

		foreach (GameObject prefab in Resources.LoadAll<GameObject>(FISH_PATH))
		{
			if (prefab.GetComponent<Fish>() != null)
			{
				fishPrefabs.Add(prefab);
			}
		}

		for (int i = 0; i < FISH_COUNT; i++)
		{
			SpawnFish();
		}
	}

	private void SpawnFish()
	{
		if (waterTiles.IsEmpty() || fishPrefabs.IsEmpty())
		{
			return;
		}

		GameObject fishObject = (GameObject)Instantiate(fishPrefabs.RandomEntry());
		fishObject.transform.position = GetSpawnPosition();
		fishObject.transform.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(0).ObjectHolder;

		Fish fish = fishObject.GetComponent<Fish>();
		fish.Init(this, fishObject.transform.GetChild(0).gameObject);
		activeFish.Add(fish);
	}

	public Vector3 GetSpawnPosition()
	{
		if (waterTiles.IsEmpty())
		{
			return Vector3.zero;
		}

		Vector2 tile = waterTiles.RandomEntry();
		return new Vector3(tile.x, WATER_HEIGHT, tile.y);
	}

	/// <summary>
	/// Whether no fish can swim on the tile (land, a bridge, or off the island).
	/// </summary>
	public bool TileIsBlocked(int x, int z)
	{
		if (x < 0 || z < 0 || x >= Constants.WORLD_SIZE_WIDTH || z >= Constants.WORLD_SIZE_HEIGHT)
		{
			return true;
		}

		if (waterTiles.IsEmpty())
		{
			// Before Init the world data itself answers.
			return !Manager<GameManager>.Instance.ExteriorWorldData.IsWaterAt(x, z);
		}
		return blockedTiles[x, z];
	}

	private void Update()
	{
		if (fishBiting != null && !CaughtFish && !LastChance && Time.time >= lastChanceEndTime && !watchingFishAd)
		{
			// Missed: the fish lets go and swims off.
			Fish escaped = fishBiting;
			HideCatchBar();
			escaped.GiveUpOnFood();
			escaped.Flee();
		}
	}
	#endregion

	#region Fishing
	/// <summary>
	/// The cast lands: the bobber floats at the position and the fish nearby notice it.
	/// </summary>
	public void StartFishing(Vector3 position)
	{
		Bobber.position = new Vector3(position.x, 0f, position.z);
		bobber.gameObject.SetActive(true);
		fishing = true;
		caughtFishWithAd = false;

		StartCoroutine(CheckFood());
	}

	/// <summary>
	/// Reeling in or giving up: the bobber leaves the water. The biting fish stays set for the
	/// catch to read.
	/// </summary>
	public void StopFishing()
	{
		fishing = false;
		HideCatchBar();

		if (bobber != null)
		{
			bobber.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lets every fish look at the bobber and the thrown-in food a few times a second.
	/// </summary>
	private IEnumerator CheckFood()
	{
		while (fishing || fishFoodObject != null)
		{
			for (int i = 0; i < activeFish.Count; i++)
			{
				if (fishFoodObject != null)
				{
					activeFish[i].CheckFood(fishFoodObject);
				}
				if (fishing && bobber != null)
				{
					activeFish[i].CheckFood(bobber.gameObject);
				}
			}
			yield return new WaitForSeconds(FOOD_CHECK_TIME);
		}
	}

	/// <summary>
	/// Fish food is thrown in at the bobber; it draws fish and is gone once one eats it.
	/// </summary>
	public void UseFishFood(Item item)
	{
		if (item == null || bobber == null || fishfoodUsed != null)
		{
			return;
		}

		fishfoodUsed = item;
		fishFoodObject = new GameObject("FishFood");
		fishFoodObject.transform.position = bobber.position + new Vector3(Random.Range(-0.3f, 0.3f), 0f, Random.Range(-0.3f, 0.3f));

		item.gameObject.SetActive(false);
		StartCoroutine(CheckFood());
	}

	/// <summary>
	/// The bobber goes under by the depth and comes back up over the time.
	/// </summary>
	public void DipBobber(float depth, float time)
	{
		if (bobber != null)
		{
			StartCoroutine(HandleDip(depth, time));
		}
	}

	private IEnumerator HandleDip(float depth, float time)
	{
		float startTime = Time.time;
		while (bobber != null && Time.time - startTime < time)
		{
			float factor = (Time.time - startTime) / time;
			bobber.position = new Vector3(bobber.position.x, -Mathf.Sin(factor * Mathf.PI) * depth, bobber.position.z);
			yield return null;
		}

		if (bobber != null)
		{
			bobber.position = new Vector3(bobber.position.x, 0f, bobber.position.z);
		}
	}

	/// <summary>
	/// A fish took the food: fish food is eaten up; the bobber means a bite, which the player has
	/// BITE_TIME to reel in (the catch bar runs down meanwhile).
	/// </summary>
	public void EatFishFood(Fish fish, GameObject food)
	{
		if (bobber == null || food != bobber.gameObject)
		{
			if (food == fishFoodObject)
			{
				Destroy(fishFoodObject);
				fishFoodObject = null;
				if (fishfoodUsed != null)
				{
					Destroy(fishfoodUsed.gameObject);
					fishfoodUsed = null;
				}
			}
			fish.GiveUpOnFood();
			return;
		}

		fishBiting = fish;
		fishBitingItem = Manager<GameManager>.Instance.ItemSystem.CreateObject(fish.FishItemName, false, false);
		if (fishBitingItem != null)
		{
			Vector2 range = fishBitingItem.CurrentStage.InformationData.CollectableData != null ? fishBitingItem.CurrentStage.InformationData.CollectableData.SizeRange : new Vector2(fish.MinLength, fish.MaxLength);
			fish.FishLength = Random.Range(range.x, range.y);
		}

		biteEndTime = Time.time + BITE_TIME;
		lastChanceEndTime = biteEndTime + LAST_CHANCE_TIME;

		catchFishBarFloater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.CatchFishBarFloater, "CATCHFISHBARFLOATER", null, ButtonFloater.ButtonFloaterTypes.None) as CatchFishBarFloater;
		if (catchFishBarFloater != null)
		{
			catchFishBarFloater.UpdateFloater(null, bobber.position);
			catchFishBarFloater.StartProgress(1f, 0f, BITE_TIME);
		}
	}

	private void HideCatchBar()
	{
		if (catchFishBarFloater != null)
		{
			catchFishBarFloater.StopProgress();
			catchFishBarFloater.UpdateFloater(null, Vector3.zero);
			catchFishBarFloater = null;
		}
	}

	/// <summary>
	/// The fish the player gets for reeling in now: the biting one in time, or one won with an ad
	/// (a random catch when nothing bites); null otherwise.
	/// </summary>
	public Item CaughtFishItem()
	{
		if (caughtFishWithAd && fishBitingItem == null)
		{
			fishBitingItem = Manager<GameManager>.Instance.ItemSystem.CreateObject(FishingData.GetRandomItem(FishingData.Multiplier.FISHFOOD), false, false);
		}

		return (CaughtFish || caughtFishWithAd) ? fishBitingItem : null;
	}

	/// <summary>
	/// The caught fish leaves the water; a new one swims in elsewhere.
	/// </summary>
	public void DestroyFish(Fish fish)
	{
		caughtFishInSession++;
		caughtFishToday++;

		if (fish != null)
		{
			activeFish.Remove(fish);
			Destroy(fish.gameObject);
			SpawnFish();
		}
	}
	#endregion

	#region SaveData
	/// <summary>
	/// A new day starts the daily count again.
	/// </summary>
	public void Refresh()
	{
		caughtFishToday = 0;
	}

	protected override void SetData()
	{
		// The saved count is today's only if the last load was today.
		if (TimeData.IsToday(HandleData.LastLoadDate))
		{
			caughtFishToday = HandleData.StringToInt(0, saveData.Get("CaughtFishToday"));
		}
	}

	public override void GetData(Hashtable data)
	{
		saveData.SetIf("CaughtFishToday", caughtFishToday, caughtFishToday > 0);
		base.GetData(data);
	}
	#endregion
}
