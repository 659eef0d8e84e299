/*
 * Brings the game up and runs the loading sequence for a play session. Start applies application
 * settings and runs InitializeData, which adds the game systems as components, initializes four
 * named managers first, waits on two server calls, then initializes the remaining managers.
 * InitializeGame loads resources and systems one stage at a time, advancing the loading bar and
 * yielding a frame between stages. It builds the world and player through InitGameState and stops
 * early on a broken save. HandlePopups shows the start-of-session popups in a fixed order, then
 * sets gameIsReady, which the 30-second RefreshDailyData loop checks before refreshing.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using P31;
using Pathfinding;

using WellFired;

public partial class GameManager : Manager<GameManager> 
{
	#region Variables
	// States.
	// NULL			|  GameManager
	// Menu  			|  Main Menu, Playgrounds, ...
	// Loading		|  Loading screen - Initialize Player, Show Player progress
	// Ingame			|  World, Items, Players, ... 
	public enum GameState { NULL, MENU, LOADING, INGAME };
	/// <summary>
	/// Setting the state through CurrentGameState runs the DeInit and Init hooks, but
	/// InitializeGame writes this field directly, so no hooks fire during loading.
	/// </summary>
	private GameState currentGameState = GameState.NULL;
	
	/// <summary>
	/// These system references are filled only by Initialize through AddComponent, so every getter
	/// below returns null until Initialize has run.
	/// </summary>
	private InputSystem inputSystem;
	private WorldSystem worldSystem;
	private ItemSystem itemSystem;
	private PlantSystem plantSystem;
	private EntitySystem entitySystem;
	private StructureSystem structureSystem;
	private HoleSystem holeSystem;
	private TimerSystem timerSystem;
	private CameraSystem cameraSystem;
	private FishSystem fishSystem;
	private InsectSystem insectSystem;
	private BankSystem bankSystem;
	private MuseumSystem museumSystem;

	private Player player;

	/// <summary>
	/// True in two cases: save handling is on and no save exists under ActiveSaveId, or save
	/// handling is off and the build profile asks for the tutorial. For example, with
	/// HandleSaveData on and the key present, the result is false.
	/// </summary>
	public bool StartTutorial {
		get { 
			return ((BuildProfile.Instance.HandleSaveData && !HandleData.HasKey(HandleData.ActiveSaveId)) || (!BuildProfile.Instance.HandleSaveData && BuildProfile.Instance.StartTutorial)) ? true : false; 
		}
	} 

	private Dictionary<NPC.NPCType, NPC> npcs = new Dictionary<NPC.NPCType, NPC> ();
	private Dictionary <string, NPC> npcsByString = new Dictionary <string, NPC> ();
	private List <NPC> outsideNPCs = new List <NPC> ();
	private WorldData exteriorWorldData;
	/// <summary>
	/// Started without arguments' default in InitializeData, after every manager has been
	/// initialized.
	/// </summary>
	public Timer globalNPCTeleportCooldown = new Timer (10f);

	/// <summary>
	/// Once the active save key is deleted, StartTutorial becomes true whenever save handling is
	/// on, because the key no longer exists.
	/// </summary>
	public void ClearData()
	{
		HandleData.DeleteKey(HandleData.ActiveSaveId);
		PlayerPrefs.SetInt("InAppPurchase_Count", 0);
		PlayerPrefs.SetInt("ADS_Sessions", 0);
	}
	#endregion //Variables 
	
	#region Properties
	/// <summary>
	/// Assigning the current value does nothing. Otherwise DeInitGameState runs while the field
	/// still holds the old state, and InitGameState runs after the new one is stored. Both read the
	/// field when called without an argument, so the order of these three lines decides which state
	/// each hook sees.
	/// </summary>
	public GameState CurrentGameState {
		set {
			if (value != currentGameState) {
				DeInitGameState();
				currentGameState = value; 
				InitGameState();
			}
		}
		get {
			return currentGameState;
		}
	}

	public InputSystem InputSystem { 
		get { return inputSystem; }
	}
	public WorldSystem WorldSystem { 
		get { return worldSystem; }
	}
	public ItemSystem ItemSystem { 
		get { return itemSystem; }
	}
	public PlantSystem PlantSystem { 
		get { return plantSystem; }
	}
	public EntitySystem EntitySystem { 
		get { return entitySystem; }
	}
	public StructureSystem StructureSystem { 
		get { return structureSystem; }
	}
	public HoleSystem HoleSystem { 
		get { return holeSystem; }
	}
	public TimerSystem TimerSystem { 
		get { return timerSystem; }
	}
	public CameraSystem CameraSystem { 
		get { return cameraSystem; }
	}
	public FishSystem FishSystem { 
		get { return fishSystem; }
	}
	public InsectSystem InsectSystem { 
		get { return insectSystem; }
	}
	public BankSystem BankSystem { 
		get { return bankSystem; }
	}
	public MuseumSystem MuseumSystem { 
		get { return museumSystem; }
	}
	public Player Player { 
		get { return player; }
	}

	public Dictionary<NPC.NPCType, NPC> NPCs {
		get { return npcs; }
	}

	public Dictionary<string, NPC> NPCsByString {
		get { return npcsByString; }
	}

	/// <summary>
	/// Builds a fresh list on each call, so adding to or removing from the result leaves the npcs
	/// dictionary unchanged.
	/// </summary>
	public List <NPC> NPCList {
		get { return new List <NPC> (npcs.Values); }
	}

	public List <NPC> OutsideNPCs {
		get { return outsideNPCs; }
	}

	/// <summary>
	/// Reads through worldSystem rather than a field of this class, so it throws until Initialize
	/// has created the WorldSystem.
	/// </summary>
	public WorldData ExteriorWorldData {
		get { return worldSystem.ExteriorWorldData; }
	}

	private bool gameIsReady;
	public bool GameIsReady {
		get { return gameIsReady; }
		set { gameIsReady = value; }
	}

	/// <summary>
	/// Returns the world map camera while the world map menu is enabled and the game camera
	/// otherwise.
	/// </summary>
	public Camera GetCamera {
		get {
			if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled) {
				return Manager<MenuManager>.Instance.WorldMapMenu.WorldMapCamera.CachedCamera;
			} else {
				return Manager<GameManager>.Instance.CameraSystem.GameCamera;
			}
		}
	}
	#endregion
	
	public bool IsLoadingGame {
		get { return currentGameState == GameState.LOADING; }
	}
	
	#region Functions
	// Unity (Start, Update)	

	private void Start()
	{
		// initialize Application
		Application.targetFrameRate = 60;
		// Keeps the game updating while the app is unfocused, and with multitouch off only one
		// touch is reported.
		Application.runInBackground = true;
		Input.multiTouchEnabled = false;
		
		// Initialize device resolution before everything else.
		DeviceData.Initialize();
		
		// Initialize other libraries
		StartCoroutine(InitializeData());
	}

	/// <summary>
	/// Calls base first, then adds each system to this GameObject. Each call to AddComponent adds
	/// another component, so running this twice would leave duplicate systems, with the fields
	/// pointing at the newer ones.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		
		// Add game systems
		inputSystem = gameObject.AddComponent<InputSystem>() as InputSystem;
		worldSystem = gameObject.AddComponent<WorldSystem>() as WorldSystem;
		timerSystem = gameObject.AddComponent<TimerSystem>() as TimerSystem;
		cameraSystem = gameObject.AddComponent<CameraSystem>() as CameraSystem;
		itemSystem = gameObject.AddComponent<ItemSystem>() as ItemSystem;
		plantSystem = gameObject.AddComponent<PlantSystem>() as PlantSystem;
		entitySystem = gameObject.AddComponent<EntitySystem>() as EntitySystem;
		structureSystem = gameObject.AddComponent<StructureSystem>() as StructureSystem;
		holeSystem = gameObject.AddComponent<HoleSystem>() as HoleSystem;
		fishSystem = gameObject.AddComponent<FishSystem>() as FishSystem;
		insectSystem = gameObject.AddComponent<InsectSystem>() as InsectSystem;
		bankSystem = gameObject.AddComponent<BankSystem>() as BankSystem;
		museumSystem = gameObject.AddComponent<MuseumSystem>() as MuseumSystem;
	}

	/// <summary>
	/// Gathers every child of the "Managers" object except GameManager, keyed by object name.
	/// Dictionary.Add throws if two children share a name.
	/// </summary>
	public IEnumerator InitializeData()
	{
		Initialize();

		Dictionary <string, Transform> managers = new Dictionary<string, Transform> ();
		foreach (Transform managerObject in GameObject.Find("Managers").transform) {
			if (managerObject.name != "GameManager") {
				managers.Add (managerObject.name, managerObject);
			}
		}

		// These four are initialized ahead of the others because the next lines use MenuManager
		// and ConnectionManager right away.
		InitializeManagers (managers, "LocalizationManager", "MenuManager", "ConnectionManager", "ParseManager");

		Manager<MenuManager>.Instance.Set <Transition> ("StartGameTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		// Each yield waits for the ConnectionManager coroutine to finish before the next step
		// runs.
		yield return StartCoroutine (Manager<ConnectionManager>.Instance.GetServerTime(false));
		yield return StartCoroutine (Manager <ConnectionManager>.Instance.GetAdvertisementPriority());
		// Called without ids, so every remaining manager is initialized. The four above were
		// removed from the dictionary and are not initialized a second time.
		InitializeManagers (managers);
		
		globalNPCTeleportCooldown.Start (false);

		Manager <MenuManager>.Instance.Get <Transition> ("StartGameTransition").StartTransition ();
	}

	/// <summary>
	/// When ids is filled, this sends "Initialize" to each listed entry in argument order and
	/// removes it, skipping ids that are not present. Otherwise it initializes every entry in
	/// enumeration order and then clears the dictionary. Removal waits for Clear here because
	/// changing a Dictionary while enumerating it throws.
	/// </summary>
	private void InitializeManagers (Dictionary <string, Transform> dictionary, params string [] ids)
	{
		// Initialize recently received managers.
		if (ids.IsFilled()) {
			foreach (string id in ids) {
				if (dictionary.ContainsKey (id)) {
					dictionary [id].SendMessage ("Initialize");
					dictionary.Remove (id);
				}
			}
		
		} else {

			// Initialize all managers, until the dictionary is empty.
			foreach (KeyValuePair <string, Transform> manager in dictionary) {
				manager.Value.SendMessage ("Initialize");
			}
			dictionary.Clear ();
		}
	}

    /// <summary>
    /// Generate World
    /// </summary>
    public IEnumerator InitializeGame()
    {
		// Each stage below sets the bar to a random value inside its own band, and the bands rise
		// from stage to stage, so the bar never moves backward. For example, plants land between
		// 0.26 and 0.31 and structures between 0.32 and 0.34. WaitForSeconds(Time.deltaTime) gives
		// roughly one frame so the bar can redraw.
		StartGameTransition transition = Manager<MenuManager>.Instance.Get <Transition> ("StartGameTransition") as StartGameTransition;

		// Written directly, bypassing the CurrentGameState setter. The world is instead built by
		// the explicit InitGameState(GameState.INGAME) call further down, while the field still
		// reads LOADING.
		currentGameState = GameState.LOADING;
		
		DebugUtility.StartTimer ("LOAD BASE RESOURCES");
		GameResources.LoadAll ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.04f, 0.06f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("INITIALIZE CAMERA");
		cameraSystem.Init ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.07f, 0.09f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("LOAD PLANTS");
		plantSystem.Initialize (new ObjectResources<Plant>("Plants"));
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.26f, 0.31f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("LOAD STRUCTURE");
		structureSystem.Initialize (new ObjectResources<Structure>("Structures"));
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.32f, 0.34f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("LOAD ENTITIES");
		entitySystem.Initialize (new ObjectResources<Entity>("Entities"));
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.35f, 0.37f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("LOAD HOLES");
		holeSystem.Initialize (new ObjectResources<Hole>("Holes"));
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.38f, 0.40f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("LOAD ITEMS");
		itemSystem.Initialize (new ItemResources("ItemData", false, true, false));
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.50f, 0.55f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("CREATE WORLD");
		// Passing INGAME explicitly runs the world build and player spawn even though
		// currentGameState is still LOADING. It comes before the save-data, graph-scan and menu
		// stages.
		InitGameState (GameState.INGAME);
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.56f, 0.58f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("SORT STORE DICTIONARY");
		// Sorting happens before both tabs build their categories from the store data, and all of
		// this must come before StoreManager.Clear further down.
		Manager<StoreManager>.Instance.SortDictionary ();
		((CatalogueTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.CatalogueTab]).InitializeCategories(Manager<StoreManager>.Instance.Catalogue);
		((OutfitTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.OutfitTab]).InitializeCategories(Manager<StoreManager>.Instance.Outfits);
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.59f, 0.61f));
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("INITIALIZE PLAYER DATA");
		Manager<DataManager>.Instance.PlayerData.Initialize ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.62f, 0.64f));
		yield return new WaitForSeconds (Time.deltaTime);
		
		{ // Sea life and bugs are not saved: they are made on every start, not only a new game's.
			DebugUtility.StartTimer ("INITIALIZE SEALIFE");
			fishSystem.Init ();
			DebugUtility.StopTimer ();
			transition.UpdatePercentage (UnityEngine.Random.Range (0.65f, 0.66f));
			yield return new WaitForSeconds (Time.deltaTime);
			
			DebugUtility.StartTimer ("INITIALIZE BUGS");
			insectSystem.Init ();
			DebugUtility.StopTimer ();
			transition.UpdatePercentage (UnityEngine.Random.Range (0.67f, 0.68f));
			yield return new WaitForSeconds (Time.deltaTime);
		}

		DebugUtility.StartTimer ("HANDLE SAVE DATA");
		HandleData.Initialize ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range(0.76f, 0.83f));
		yield return new WaitForSeconds (Time.deltaTime);
		// On a broken save the coroutine ends here. The state stays LOADING, the in-game menu is
		// never set, and the clear and collect stages are skipped.
		if (HandleData.BrokenSaveGame) {
			yield break;
		}

		DebugUtility.StartTimer ("INITIALIZE CATALOGUE BADGES");
		((CatalogueTab)Manager <MenuManager>.Instance.InventoryPopup.Tabs [InventoryPopup.TabPaths.CatalogueTab]).InitializeObjects ();
		((OutfitTab)Manager <MenuManager>.Instance.InventoryPopup.Tabs [InventoryPopup.TabPaths.OutfitTab]).InitializeObjects ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (UnityEngine.Random.Range (0.88f, 0.90f));
		yield return new WaitForSeconds (Time.deltaTime);


		// This is the negation of StartTutorial. Gender outfit data is initialized only when no
		// tutorial starts.
		if ((!BuildProfile.Instance.HandleSaveData && !BuildProfile.Instance.StartTutorial) || (BuildProfile.Instance.HandleSaveData && HandleData.HasKey(HandleData.ActiveSaveId))) {
			DebugUtility.StartTimer ("INITIALIZE GENDER");
			Manager <DataManager>.Instance.PlayerData.Outfit.GenderData [Manager <DataManager>.Instance.PlayerData.Gender].Initialize ();
			DebugUtility.StopTimer ();
			transition.UpdatePercentage (0.91f);
			yield return new WaitForSeconds (Time.deltaTime);
		}

		if (BuildProfile.Instance.HandleDebugging) {
			DebugUtility.StartTimer ("START DEBUGGING");
			Manager<DebugManager>.Instance.StartDebugging ();
			DebugUtility.StopTimer ();
			transition.UpdatePercentage (0.92f);
			yield return new WaitForSeconds (Time.deltaTime);
		}
		// Clear all data which is unnecessary.
		DebugUtility.StartTimer ("CLEAR DATA");
		// Placed after every stage of this coroutine that reads the store catalogue and outfits.
		GameResources.Clear ();
		Manager<StoreManager>.Instance.Clear ();
		Manager<ThemeEventManager>.Instance.Clear ();
		Manager<ResourceManager>.Instance.ReleasePathsEntries ();
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (0.93f);
		yield return new WaitForSeconds (Time.deltaTime);

		DebugUtility.StartTimer ("SCAN ASTAR");
		// Pathfinding graphs for the outdoor world and the player house are added only after the
		// world has been built.
		Manager <AstarManager>.Instance.AddGraph (World3D.Worlds.World, true);
		Manager <AstarManager>.Instance.AddGraph (World3D.Worlds.Playerhouse, true);
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (0.94f);
		yield return new WaitForSeconds (Time.deltaTime);


		// Enable Buttons & Enable default menu.
		DebugUtility.StartTimer ("SET MENU");
		Manager<MenuManager>.Instance.BaseObjects.Enable ();
		Manager<MenuManager>.Instance.Set <Menu> ("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		DebugUtility.StopTimer ();
		transition.UpdatePercentage (0.95f);
		yield return new WaitForSeconds (Time.deltaTime);

		// Clear all data which is unnecessary.
		DebugUtility.StartTimer ("GC COLLECT");
		// UnloadUnusedAssets runs asynchronously while GC.Collect runs on this frame. The loop
		// then yields each frame until the unload reports isDone.
		AsyncOperation async = Resources.UnloadUnusedAssets ();
		GC.Collect ();
		while (!async.isDone) {
			yield return null;
		}
		DebugUtility.StopTimer ();
		yield return new WaitForSeconds (Time.deltaTime);

		// IsLoadingGame reports true from the start of InitializeGame until this line.
		currentGameState = GameState.INGAME;
		yield return true;
	}

	/// <summary>
	/// Starts the RefreshDailyData loop in every case. During the intro tutorial it marks the game
	/// ready and returns without showing any popup or updating NPCs. Otherwise it waits until no
	/// popup or message is assigned, then shows each applicable popup in order, each awaited in
	/// turn, and only then sets gameIsReady.
	/// </summary>
	public IEnumerator HandlePopups ()
	{
		StartCoroutine(RefreshDailyData());

		if (Manager<TutorialManager>.Instance.IntroTutorial) {
			gameIsReady = true;
			yield break;
		}
		
		while (Manager<MenuManager>.Instance.Popups.Assigned || Manager<MenuManager>.Instance.Messages.Assigned) {
			yield return null;
		}

		if (BuildProfile.Instance.FacebookActive) {
			// The gifts popup appears only when speedups are active and gifts have not been sent
			// yet. The friend-list wait uses a longer argument here than the invite step below.
			if (BuildProfile.Instance.SpeedupsActive && !Manager<FacebookManager>.Instance.SendGifts.IsSent) {
				yield return StartCoroutine (Manager <FacebookManager>.Instance.WaitForFriendsRetrieved (2f));
				((FacebookSendGiftsPopup)Manager <MenuManager>.Instance.Get <Popup> ("FacebookSendGiftsPopup")).UpdateInformation ();
				yield return StartCoroutine (HandlePopup ("FacebookSendGiftsPopup"));
			}

			if (Manager<FacebookManager>.Instance.InviteEnabled) {
				yield return StartCoroutine (Manager <FacebookManager>.Instance.WaitForFriendsRetrieved (0.3f));
				((FacebookInviteFriendsPopup)Manager <MenuManager>.Instance.Get <Popup> ("FacebookInviteFriendsPopup")).UpdateInviteInformation (true);
				yield return StartCoroutine (HandlePopup ("FacebookInviteFriendsPopup"));
			}
		}

		if (Manager <StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.IsFilled ()) {
			yield return StartCoroutine (HandlePopup ("StartOfGameMessagePopup"));
		}

		if (Manager<DailyRewardManager>.Instance.HasRewards) {
			yield return StartCoroutine (HandlePopup ("DailyRewardPopup"));
		}

		// Waits again for any open popup to close before the subscription and voucher popups.
		while (Manager<MenuManager>.Instance.Popups.Assigned) {
			yield return new WaitForSeconds (Time.deltaTime);
		}

		if (Manager<SubscriptionManager>.Instance.WeeklyRewards.HasRewards) {
			yield return StartCoroutine (HandlePopup ("SubscriptionWeeklyRewardPopup"));
		}

		if (Manager<FacebookManager>.Instance.FirstTimeLogin && Manager<FacebookManager>.Instance.HasLoginReward) {
			yield return StartCoroutine (HandlePopup ("VoucherRedeemedPopup"));
		}
			
		// Cleared only after their popups have been shown in this pass.
		Manager <StartOfGameMessageManager>.Instance.Clear ();
		Manager<DailyRewardManager>.Instance.Clear ();
		
		if (BuildProfile.Instance.FacebookActive) {
			Manager<FacebookManager>.Instance.GetRequests (true, true);
		}

		UpdateNPCs ();

		Manager<QuestManager>.Instance.HandleNewQuestsCheck ();

		gameIsReady = true;

		// Check for encountered crashes
		if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.Amazon) {
			Manager<InAppPurchaseManager>.Instance.HandleCrashedPurchase ();
			Manager <InAppPurchaseManager>.Instance.GetProductData ();
		} else if (BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.GooglePlay) {

		}
	}

	/// <summary>
	/// Shows the same start-of-game, daily reward and weekly subscription popups as HandlePopups,
	/// with the same clears afterward. It skips the wait for a free popup slot and the Facebook
	/// steps.
	/// </summary>
	public IEnumerator RefreshDailies ()
	{
		if (Manager <StartOfGameMessageManager>.Instance.ActiveStartOfGameMessages.IsFilled ()) {
			yield return StartCoroutine (HandlePopup ("StartOfGameMessagePopup"));
		}
		
		if (Manager<DailyRewardManager>.Instance.HasRewards) {
			yield return StartCoroutine (HandlePopup ("DailyRewardPopup"));
		}

		if (Manager<SubscriptionManager>.Instance.WeeklyRewards.HasRewards) {
			yield return StartCoroutine (HandlePopup ("SubscriptionWeeklyRewardPopup"));
		}

		Manager <StartOfGameMessageManager>.Instance.Clear ();
		Manager <DailyRewardManager>.Instance.Clear ();
	}

	/// <summary>
	/// The Platypus NPC is active only while the player is subscribed, and every other NPC is
	/// activated unconditionally.
	/// </summary>
	public void UpdateNPCs ()
	{
		foreach (KeyValuePair <NPC.NPCType, NPC> pair in NPCs) {
			NPC npc = pair.Value;
			if (npc.npcType == NPC.NPCType.Platypus) {
				npc.ActivateNPC (Manager<SubscriptionManager>.Instance.IsSubscribed);
			} else {
				npc.ActivateNPC (true);
			}
		}
	}

	/// <summary>
	/// Update re-enables collision for each entry whose Collides is false and removes that entry.
	/// Entries that still collide stay in the list for later frames.
	/// </summary>
	private List<CollisionIgnore> ignoredCollisions = new List<CollisionIgnore>();
	public List<CollisionIgnore> IgnoredCollisions
	{
		get { return ignoredCollisions; }
	}

	/// <summary>
	/// Runs the per-state hook first, then the collision list.
	/// </summary>
	private void Update()
	{
		UpdateGameState();
		if(ignoredCollisions.IsFilled<CollisionIgnore>())
		{
			for(int i = 0; i < ignoredCollisions.Count; i++)
			{
				if(!ignoredCollisions[i].Collides)
				{
					ignoredCollisions[i].EnableCollision();
					// The i-- after RemoveAt makes the loop revisit the index that the next entry
					// shifted into. For example, with [A, B] and A removed, i goes to -1 and then
					// back to 0, so B is still checked.
					ignoredCollisions.RemoveAt(i);
					i--;
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the given state, or the current one when none is passed. Only INGAME does work: it
	/// builds the world, spawns the player prefab from Resources at a fixed spot in the player
	/// house, and points the camera at the player. Each call instantiates a new player.
	/// </summary>
	private void InitGameState(GameState? state = null)
	{
		switch ((state != null) ? (int)state : (int)currentGameState) {
		case (int)GameState.MENU:
			break;
		case (int)GameState.LOADING:
			break;
		case (int)GameState.INGAME:
			worldSystem.Generate ();
			worldSystem.Build ();
			Manager<WorldManager>.Instance.Build ();

			player = ((GameObject)Instantiate (Resources.Load ("Prefabs/Characters/PlayerUnibody"))).GetComponent <Player> ();
			// The height comes from GridData for grid cell (39, 41, 1), raised by 0.08.
			player.CachedTransform.position = new Vector3 (149.5f, GridData.GetHeight (39, 41, 1) + 0.08f, 37.5f);
			player.CachedTransform.eulerAngles = new Vector3 (0, 0, 0);
			player.World3D = worldSystem.FindWorld3D (World3D.Worlds.Playerhouse);
			CameraSettings.Initialize();
			cameraSystem.GameCameraFollow.FollowTarget = player.gameObject;
			break;
		}
	}
	
	private void DeInitGameState(GameState? state = null)
	{
		switch ((state != null) ? (int)state : (int)currentGameState) {
		case (int)GameState.MENU:

			break;
		case (int)GameState.LOADING:
			
			break;
		case (int)GameState.INGAME:

			break;
		}
	}
	
	private void UpdateGameState(GameState? state = null)
	{
		switch ((state != null) ? (int)state : (int)currentGameState) {
		case (int)GameState.MENU:
			
			break;
		case (int)GameState.LOADING:

			break;
		case (int)GameState.INGAME:

			break;
		}
	}

	/// <summary>
	/// Returns null for an unknown key rather than throwing, and the overload below does the same.
	/// </summary>
	public NPC GetNPC (string npcType)
	{
		return npcsByString.ContainsKey (npcType) ? npcsByString [npcType] : null;
	}
	public NPC GetNPC (NPC.NPCType npcType)
	{
		return npcs.ContainsKey (npcType) ? npcs [npcType] : null;
	}

	#endregion // Functions
	
	#region Coroutines

	/// <summary>
	/// Loops until the coroutine is stopped, checking every 30 seconds. It refreshes only when no
	/// intro tutorial runs, no popup or message is assigned, and gameIsReady is set. When
	/// HandlePopups starts it, gameIsReady is usually still false, so the first refresh waits at
	/// least 30 seconds.
	/// </summary>
	public IEnumerator RefreshDailyData ()
    {
		while (true) {
			if (!Manager<TutorialManager>.Instance.IntroTutorial && !Manager<MenuManager>.Instance.Popups.Assigned && !Manager<MenuManager>.Instance.Messages.Assigned && gameIsReady) {
				HandleData.RefreshGame ();
			}
			yield return new WaitForSeconds (30f);
		}
	} // RefreshDailyData
	
	public IEnumerator QuitGame ()
    {
        // The save is written before Application.Quit, which has no effect inside the Unity
        // editor.
        HandleData.SaveGame ();
        Application.Quit ();
        yield break;
    } // QuitGame
	
	#endregion // Coroutines
} //GameManager
