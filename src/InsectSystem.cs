/*
 * Keeps a population of insects alive in the 80 by 80 exterior world, spawning them off-screen on
 * reachable tiles, and tracks which one the player is catching. Init builds the blocked-tile grid
 * and spawn-tile list once and loads insect prefabs keyed by upper-cased name. Update then tops
 * the population up to the target count while fewer than 99 catch attempts have been made today,
 * and keeps the player turned toward the targeted insect. About half the spawns are crawling
 * insects; the rest fly to a flower that can attract insects, or appear at random when no flower
 * qualifies. The daily attempt count is saved and restored only if the last load was today.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InsectSystem : SavableHashtableSystem {

	public List<Insect> ActiveInsects { get { return activeInsects; } }
	public int CatchAttemptsToday { get { return catchAttemptsToday; } set { catchAttemptsToday = value;} }
	public int CaughtInsectsInSession { get { return caughtInsectsInSession; } }
	public bool[,] BlockedTiles { get { return blockedTiles; } }
	public Insect TargetInsect { get { return targetInsect; } }
	public Insect CaughtInsect { get { return caughtInsect; } set { caughtInsect = value; } }
	public Item CaughtInsectItem { get { return caughtInsectItem; } }

	List<Insect> activeInsects = new List<Insect>();
	Dictionary<string, GameObject> insectPrefabs = new Dictionary<string, GameObject>();
	Dictionary<string, Insect> insectComponents = new Dictionary<string, Insect>();
	int targetInsectCount;
	int catchAttemptsToday;
	int caughtInsectsInSession;
	/// <summary>
	/// Indexed [x, y] over the exterior grid; true means no insect may spawn on that tile.
	/// </summary>
	bool[,] blockedTiles = new bool[80,80];
	/// <summary>
	/// Unblocked tiles as (x, y), where y stands for world z. It stays empty until Init, and Update
	/// treats empty as not initialized.
	/// </summary>
	List<Vector2> spawnTiles = new List<Vector2>();
	Insect targetInsect;
	Insect caughtInsect;
	float distance;
	Vector3 relative;
	float angle;
	Item caughtInsectItem;

	/// <summary>
	/// Returns early once spawn tiles exist, so a repeat call does not reload prefabs, whose
	/// dictionary Add would throw on duplicate names.
	/// </summary>
	public void Init(){
		if (spawnTiles.IsFilled()) { return; }

		InitTiles();
		InitResources();
		// Without saved data the target is set here; with saved data SetData sets it.
		if (!HandleData.HasKey(HandleData.ActiveSaveId)) {
			SetTargetInsectCount();
		}
	}

	public void SetTargetInsectCount() {
        targetInsectCount = 5;
	}

	/// <summary>
	/// The first pass must finish before the second, because TileIsIsolated reads neighbour flags.
	/// The second pass also blocks tiles whose four neighbours are all blocked, writing into the
	/// same grid, so later tiles in the scan already see those newly blocked tiles.
	/// </summary>
	void InitTiles() {
		for (int x = 0; x < 80; x++) {
			for (int y = 0; y < 80; y++) {
				blockedTiles[x, y] = TileIsBlocked(x, y);
			}
		}

		for (int x = 0; x < 80; x++) {
			for (int y = 0; y < 80; y++) {
				if (TileIsIsolated(x, y)) {
					blockedTiles[x, y] = true;
				}
				if (!blockedTiles[x, y]) {
					spawnTiles.Add(new Vector2(x, y));
				}
			}
		}
	}

	void InitResources(){
		foreach (Object insect in Resources.LoadAll("Prefabs/Objects/Animals/Insects")) {
			AddInsect(insect as GameObject);
		}
	}

	/// <summary>
	/// Keys are upper-cased prefab names, and SpawnRandomInsect and SpawnNewInsect look prefabs up
	/// by InsectName.ToString() and RandomInsect, so those values must match that form.
	/// </summary>
	void AddInsect(GameObject insect){
		string name = insect.name.ToUpper();
		insectPrefabs.Add(name, insect);
		insectComponents.Add(name, insect.GetComponent<Insect>());
	}


	void Update() {
		if (spawnTiles.IsEmpty()) {
			return;
		}
		if (targetInsectCount > 0) {
			// Spawns within the same frame until the count is met; once 99 attempts are reached
			// today, no more are spawned.
			while (activeInsects.Count < targetInsectCount && catchAttemptsToday < 99) {
				SpawnNewInsect();
			}
		}
		if (targetInsect != null) {
			Manager<GameManager>.Instance.Player.RotateTowardsPoint(targetInsect.CachedTransform.position, 10, 0);
		}
	}

	/// <summary>
	/// Measures horizontal distance by copying the insect's height into the probe point. The first
	/// non-frozen, non-escaping insect within 1.2 units wins, and Vector3.zero means none was
	/// found.
	/// </summary>
	public Vector3 WithinCatchZone(Vector3 position){
		for (int i = 0; i < activeInsects.Count; i++) {
			if (activeInsects[i] != null && !activeInsects[i].Frozen && !activeInsects[i].Escaping) {
				distance = Vector3.Distance(new Vector3(position.x, activeInsects[i].CachedTransform.position.y, position.z), activeInsects[i].CachedTransform.position);
				if (distance < 1.2f) {
					return activeInsects[i].CachedTransform.position;
				}
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// An insect qualifies when it is within 1.2 units of the player horizontally and inside the
	/// catch cone in front of them. A first match becomes the target, gets its collectable Item
	/// created and its Length rolled within the item's size range. A match while a target is
	/// already set clears the target instead. No match also clears it.
	/// </summary>
	public Insect TryCatchZone(Vector3 position, float yAngle) {
		for (int i = 0; i < activeInsects.Count; i++) {
			if (activeInsects[i] != null && !activeInsects[i].Frozen) {
				distance = Vector3.Distance(new Vector3(Manager<GameManager>.Instance.Player.CachedTransform.position.x, activeInsects[i].CachedTransform.position.y, Manager<GameManager>.Instance.Player.CachedTransform.position.z), activeInsects[i].CachedTransform.position);
				if (distance < 1.2f) {
					relative = activeInsects[i].CachedTransform.position - Manager<GameManager>.Instance.Player.CachedTransform.position;
					// Atan2(x, z) measures heading the same way as eulerAngles.y; an insect
					// straight along +x gives 90 degrees, and DeltaAngle wraps the difference into
					// -180 to 180.
					angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
					if (Mathf.Abs(Mathf.DeltaAngle(Manager<GameManager>.Instance.Player.CachedTransform.eulerAngles.y, angle)) < Constants.CATCH_CONE_ANGLE) {
						if (targetInsect == null) {
							targetInsect = activeInsects[i];
							caughtInsect = activeInsects[i];
							caughtInsectItem = Manager<GameManager>.Instance.ItemSystem.CreateObject(targetInsect.InsectName.ToString(), false, false).GetComponent<Item>();
							Vector2 range = caughtInsectItem.CurrentStage.InformationData.CollectableData.SizeRange;
							targetInsect.Length = Random.Range(range.x, range.y);
						} else {
							targetInsect = null;
						}
						return activeInsects[i];
					}
				}
			}
		}
		targetInsect = null;
		return null;
	}

	/// <summary>
	/// Counts toward both totals; removing the insect lets Update spawn a replacement on its next
	/// run.
	/// </summary>
	public void DestroyInsect(Insect insect){
		catchAttemptsToday++;
		caughtInsectsInSession++;
		caughtInsect = null;
		activeInsects.Remove(insect);
		if (insect.gameObject != null) {
			Destroy(insect.gameObject);
		}
	}

	public void SpawnNewInsect() {
		// The integer Range excludes its upper bound, so this yields 0 or 1, an even split.
		if (Random.Range(0, 2) < 1) {
			SpawnRandomInsect(Insect.InsectTypes.CRAWLING);
		} else {
			List<Plant> attractingPlants = Manager<GameManager>.Instance.PlantSystem.Objects.FindAll(p => p.Data.Category == PlantData.Categories.Flower && p.CurrentStage.FlowerData.AttractedInsects.IsFilled() && p.CurrentStage.FlowerData.CanAttractInsects);
			if (attractingPlants.Count == 0) {
				SpawnRandomInsect(Insect.InsectTypes.FLYING);
			} else {
				Plant plant = attractingPlants.RandomEntry();
				Insect insect = SpawnInsectByObject(insectPrefabs[plant.CurrentStage.FlowerData.RandomInsect], plant.CachedTransform.position);
				SetInsectDestination(insect, plant);
				plant.CurrentStage.FlowerData.CurrentAttractedInsects++;
			}
		}
	}

	/// <summary>
	/// Returns null when no loaded prefab has the requested type.
	/// </summary>
	public Insect SpawnRandomInsect(Insect.InsectTypes type, Vector3 spawnLocation = default(Vector3), bool overrideOutOfScreen = false) {
		List<Insect> insects = new List<Insect>(insectComponents.Values).FindAll(i=>i.InsectType == type);
		if (insects.IsEmpty()) { return null; }
		return SpawnInsectByObject(insectPrefabs[insects.RandomEntry().InsectName.ToString()], spawnLocation, overrideOutOfScreen);
	}

	public bool SpawnInsectWhileDigging(Vector3 gridPosition) {
		// Range(0, 80) yields 0 to 79, so 4 of 80 values, or 5 percent, trigger a spawn. A frozen
		// crawling insect is reused before a new one is created.
		if (Random.Range(0, 80) <= 3) {
			Insect insect = activeInsects.Find(i=>i.InsectType == Insect.InsectTypes.CRAWLING && i.Frozen);
			if (insect != null) {
				insect.Reset(GetSpawnPosition(false, gridPosition, true));
			} else {
				SpawnRandomInsect(Insect.InsectTypes.CRAWLING, gridPosition, true);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The position is set before parenting and Init, and the insect joins activeInsects so Update
	/// counts it toward the target.
	/// </summary>
	public Insect SpawnInsectByObject(GameObject insectObject, Vector3 spawnLocation = default(Vector3), bool overrideOutOfScreen = false) {
		Insect insect = ((GameObject)Instantiate(insectObject)).GetComponent<Insect>();
		insect.CachedTransform.position = GetSpawnPosition(insect.IsFlying, spawnLocation, overrideOutOfScreen);
		insect.CachedTransform.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(0).ObjectHolder.transform;
		insect.Init();
		activeInsects.Add(insect);
		return insect;
	}

	public void SetInsectDestination(Insect insect, Plant destination) {
		if (insect != null && destination != null) {
			insect.DestinationPlant = destination;
			insect.DestinationPosition = destination.CachedTransform.position;
			insect.SetIntervals(destination.Data.GrowthCount);
		}
	}

	/// <summary>
	/// Works in 2D, with x and world z packed into x and y: it takes a random spawn tile, or the
	/// given point rounded to the nearest tile (a zero point counts as none given). Unless
	/// overrideOutOfScreen is set, it keeps drawing random tiles until one is outside the camera
	/// view. Example: (12.6, 0, 7.4) with override becomes (13, 0.52, 7) for a crawler, or y 0.54
	/// for a flyer.
	/// </summary>
	public Vector3 GetSpawnPosition(bool flying, Vector3 spawnPosition = default(Vector3), bool overrideOutOfScreen = false) {
		if (spawnPosition == default(Vector3)) {
			spawnPosition = spawnTiles.RandomEntry();
		} else {
			spawnPosition = new Vector2(Mathf.Round(spawnPosition.x), Mathf.Round(spawnPosition.z));
		}
		while (!overrideOutOfScreen && !OutOfScreen(new Vector3(spawnPosition.x, 0.025f, spawnPosition.y))) {
			spawnPosition = spawnTiles.RandomEntry();
		}
		return new Vector3(spawnPosition.x, 0.5f + (flying ? 0.04f : 0.02f), spawnPosition.y);
	}

	/// <summary>
	/// A point is off screen when its viewport coordinates fall outside 0 to 1 on either axis.
	/// </summary>
	bool OutOfScreen(Vector3 _point){
	 	Vector3 viewportPoint = Manager<GameManager>.Instance.GetCamera.WorldToViewportPoint(_point);
	  	return viewportPoint.x < 0 || viewportPoint.x > 1 || viewportPoint.y < 0 || viewportPoint.y > 1;
	}

	/// <summary>
	/// Out-of-range coordinates count as blocked. Otherwise a tile is blocked by empty ground,
	/// water within one tile, a cliff border where the cliff value is not 1, or black ground at
	/// cliff level 1 or below.
	/// </summary>
	public bool TileIsBlocked(int x, int y) {
		if (x < 0 || x > 79 || y < 0 || y > 79) { return true; }
		return Manager<GameManager>.Instance.ExteriorWorldData.GroundLayer[x, y] == WorldData.GroundType.EMPTY ||
			Manager<GameManager>.Instance.ExteriorWorldData.getNearWaterTile(x, y, 1) != Vector3.zero ||
			(Manager<GameManager>.Instance.ExteriorWorldData.CliffLayer[Mathf.RoundToInt(x),Mathf.RoundToInt(y)] != 1 && 
				Manager<GameManager>.Instance.ExteriorWorldData.BordersCliff(x, y, true)) ||
			(Manager<GameManager>.Instance.ExteriorWorldData.CliffLayer[x, y] <= 1 && Manager<GameManager>.Instance.ExteriorWorldData.GroundLayer[x, y] == WorldData.GroundType.BLACK);
	}

	/// <summary>
	/// Edge sides have no neighbour and count as blocked, so only an open neighbour inside the grid
	/// clears a tile.
	/// </summary>
	bool TileIsIsolated(int x, int y) {
		if (x > 0 && !blockedTiles[x - 1, y]) { return false; }
		if (y > 0 && !blockedTiles[x, y - 1]) { return false; }
		if (x < 79 && !blockedTiles[x + 1, y]) { return false; }
		if (y < 79 && !blockedTiles[x, y + 1]) { return false; }
		return true;
	}

	protected override void SetData() {
		// Restores attempts only when the last load was today; otherwise the current value is
		// kept, so a new day starts from it rather than from the save.
		if (TimeData.IsToday(HandleData.LastLoadDate)) {
			catchAttemptsToday = HandleData.StringToInt(0, saveData.Get("CatchAttemptsToday"));
		}
		SetTargetInsectCount();
	}

	public void Refresh() {
		catchAttemptsToday = 0;
	}

	/// <summary>
	/// Written only when positive, so a zero count leaves no saved entry.
	/// </summary>
	public override void GetData(Hashtable data){
		saveData.SetIf("CatchAttemptsToday", catchAttemptsToday, catchAttemptsToday > 0);
		base.GetData(data);
	}

	 
}
