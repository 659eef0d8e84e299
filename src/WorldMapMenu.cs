/*
 * Runs the world map view: a camera created on first use, plus floaters over NPCs, the player and
 * structures. Enable points the camera at the stored focus and world, then UpdateContent rebuilds
 * the floaters and resets the focus to zero and the main World, so a focus set through UpdateFocus
 * lasts for one opening. NPC and player floaters are created once and updated in place afterwards,
 * while READ floaters are removed and rebuilt on every structure refresh and on Disable. Name
 * banners are created in Initialize for structures that request them, then shown or hidden per
 * structure.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapMenu : Menu
{
	[SerializeField]
	private GameObject worldMapCameraPrefab;
	[SerializeField]
	private Object readObject;
	
	private WorldMapCamera worldMapCamera;
	private WorldMapButton worldMapButton;
	private Vector3 focusedPosition = Vector3.zero;
	private World3D.Worlds targetWorld;
	private List<ButtonFloater> readFloaters = new List<ButtonFloater>();
	private List<FloaterObject> nameBannerFloaters = new List<FloaterObject>();
	/// <summary>
	/// Keyed by NPC type, so each type gets at most one floater, reused across openings.
	/// </summary>
	private Dictionary<NPC.NPCType, WorldMapButtonFloater> worldMapFloaters = new Dictionary<NPC.NPCType, WorldMapButtonFloater>();
	private WorldMapButtonFloater playerFloater;
		
	public WorldMapCamera WorldMapCamera {

		get {
			// The camera is instantiated the first time this property is read, and all other
			// methods go through the property.
			if (worldMapCamera == null)
				worldMapCamera = ((GameObject)Instantiate(worldMapCameraPrefab)).GetComponent<WorldMapCamera>();
			
			return worldMapCamera;
		}
	}
	public WorldMapButton WorldMapButton {

		get {
			return worldMapButton;
		}
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		worldMapButton = CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton").GetComponent<WorldMapButton>();
	}
	
	public override void Enable()
	{	
		// The camera is aimed at the stored focus before the menu is enabled; UpdateContent then
		// resets that focus.
		WorldMapCamera.UpdateCamera(true, focusedPosition, targetWorld);
		
		base.Enable();
	
		UpdateContent();
	}
	
	public void UpdateContent()
	{
		UpdateMap();
	
		Manager<MenuManager>.Instance.FloaterObjects.Enable();
		
		WorldMapCamera.UpdateDragCamera();

		// Resetting here means the next opening falls back to the main World at the origin unless
		// UpdateFocus sets a new focus.
		focusedPosition = Vector3.zero;
		targetWorld = World3D.Worlds.World;	
	}
	
	protected override void Initialize()
	{
		base.Initialize();
		
		foreach (Structure s in Manager<GameManager>.Instance.StructureSystem.Objects)
			if (s.Data.ShowNameBanner == true)
				nameBannerFloaters.Add(Manager<MenuManager>.Instance.FloaterObjects.Add(FloaterObjects.FloaterTypes.NameBannerFloater, "NameBanner_" + s.ID, s, s.CenterPosition));
	}
	
	public override void Disable()
	{
		base.Disable();
		
		// Disable hides the enhancer banners, removes the READ floaters and turns the camera off;
		// name banners and NPC or player floaters are kept.
		UpdateEnhancersBanners(false);
		readFloaters.Clear(f => { Manager<MenuManager>.Instance.FloaterObjects.Remove(f); } );
		
		WorldMapCamera.UpdateCamera(false);	
	}
	
	public void UpdateFocus(Vector3 focusedPosition, World3D.Worlds targetWorld)
	{
		this.focusedPosition = focusedPosition;
		this.targetWorld = targetWorld;
		
		// While the menu is closed, the focus is only stored, and the world map button's ZoomIn is
		// triggered.
		if (Enabled == true)
		{
			WorldMapCamera.UpdateCamera(true, focusedPosition, targetWorld);
			UpdateContent();
		}
		else
			Manager<MenuManager>.Instance.WorldMapMenu.WorldMapButton.ZoomIn();
	}
		
	private void UpdateMap()
	{
		UpdateNPCs();
		
		// The player floater is created or updated only when the player is outside and the main
		// World is shown.
		if (Manager<GameManager>.Instance.Player.Outside == true && targetWorld == World3D.Worlds.World)
			UpdatePlayer();
		
		UpdateStructures();
	}
	
	private void UpdateNPCs()
	{
		// Works on a copy of the NPC values that keeps crafters and NPCs that give an active quest
		// tree.
		foreach (NPC n in new List<NPC>(Manager<GameManager>.Instance.NPCs.Values).FindAll(n => n.Role == NPC.NPCRole.Crafter || Manager<QuestManager>.Instance.ActiveQuestTrees.Find(t => t.QuestGiver == n.npcType) != null))
		{
			NPC npc = n;
			
			Entity target = npc;
			
			if (npc.gameObject.activeSelf == false)
				continue;
			
			// For an NPC in another world, the main map places its floater on the structure whose
			// TargetWorld matches the NPC's home world; on any other map the target is null and
			// the NPC is skipped.
			if (npc.World3D.World != targetWorld)
			{
				// Special Case: Returns portal
				target = targetWorld == World3D.Worlds.World ? Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.Data.TargetWorld == npc.HomeWorldType) : null;
			}
			
			if (target == null)
				continue;
			
			// The first pass creates the floater on the target's FloaterData; later passes move it
			// to the target's current position and refresh the NPC.
			if (worldMapFloaters.ContainsKey(npc.npcType) == false)
			{
				worldMapFloaters.Add(npc.npcType, target.FloaterData.Add(FloaterObjects.FloaterTypes.WorldMapButtonFloater, npc.LocalizedDisplayName, ButtonFloater.ButtonFloaterTypes.Action, false, false) as WorldMapButtonFloater); // Create Button
				worldMapFloaters[npc.npcType].SetNPC(npc);
			}
			else
			{
				worldMapFloaters[npc.npcType].UpdateFloater(npc, target.CachedTransform.position);
				worldMapFloaters[npc.npcType].UpdateNPC();
			}
		}
	}
	
	private void UpdatePlayer()
	{
		// Like the NPC floaters, the player floater is created once and then updated in place.
		if (playerFloater == null)
		{
			playerFloater = Manager<GameManager>.Instance.Player.FloaterData.Add(FloaterObjects.FloaterTypes.WorldMapButtonFloater, "Player", ButtonFloater.ButtonFloaterTypes.Action, false, false) as WorldMapButtonFloater; // Create Button
			playerFloater.SetPlayer();
		}
		else
		{
			playerFloater.UpdateFloater(Manager<GameManager>.Instance.Player, Manager<GameManager>.Instance.Player.CachedTransform.position);
			playerFloater.UpdatePlayer();
		}
	}
		
	public void UpdateStructures()
	{
		// Progess Bars
		UpdateEnhancersBanners(true);
		
		// Banners
		nameBannerFloaters.HandleAction(f => { f.HideObject(); } ); // Hide existing Name Banners 
		
		// READ floaters are removed and then rebuilt by the AddStructure loop below, so none carry
		// over between refreshes.
		readFloaters.Clear(f => { Manager<MenuManager>.Instance.FloaterObjects.Remove(f); } );
		
		// Buttons
		foreach (Structure s in Manager<GameManager>.Instance.StructureSystem.Objects)
			AddStructure(s);
	}
	
	public void UpdateEnhancersBanners(bool isEnabled)
	{
		// Only enhancer progress bar floaters attached to a structure or a NoteSign entity are
		// switched.
		for (int i = 0; i < Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.Count; i++)
			if (Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Type == FloaterObjects.FloaterTypes.EnhancersProgressBarFloater)
				if (Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Entity.Structure != null || Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i].Entity.Category == Entity.Categories.NoteSign)
					(Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects[i] as EnhancersProgressBarFloater).UpdateBanner(isEnabled);
	}
	
	public void AddStructure(Structure structure)
	{
		FloaterObject nameBannerFloater = nameBannerFloaters.Find(f => f.Entity == structure); // Pair Name Banners		
		if (nameBannerFloater != null)
			nameBannerFloater.HideObject();
		
		// Must be Active
		if (structure.GameEvent == null || structure.Data.Type == StructureData.Types.Silo) // Silo Special Case
		{	
			// Unlockable, upgradable or Silo structures get a READ button and keep their name
			// banner hidden; other structures show a banner only when ShowNameBanner is set and a
			// banner exists.
			if (structure.IsUnlockable == true || structure.IsUpgradable == true || structure.Data.Type == StructureData.Types.Silo) // Silo Special Case: Always show name banner
			{
				// Read Interaction
				Entity target = structure.NoteSign != null ? structure.NoteSign : structure.Property == Entity.Properties.Read ? structure : null;
				
				// Skips targets that already have a READ floater, so a refresh never adds a
				// duplicate.
				if (target != null && readFloaters.Find(f => f.Entity == target) == null)
				{
					readFloaters.Add(Manager<MenuManager>.Instance.FloaterObjects.AddInteractionButton("READ", FloaterObjects.FloaterTypes.AnimatedButtonFloater, false));
					(readFloaters.Last() as AnimatedButtonFloater).AddInteractionObject(readObject);
					readFloaters.Last().UpdateFloater(target, target.CenterPosition);
					readFloaters.Last().TargetUI = FloaterObject.TargetUIs.WorldMapMenu;
				}
			}
			else if (structure.Data.ShowNameBanner == true && nameBannerFloater != null) // Name Banner
			{
				nameBannerFloater.ShowObject();
			}
		}
		else if (structure.GameEvent != null)
		{			
			(structure.GameEvent as TimeEvent).EnhancersProgressBarFloater.UpdateBanner(true);
		}
	}
	
	public void RemoveStructure(Structure structure)
	{
		// Uses the same target rule as AddStructure; the name banner is hidden only when a
		// matching READ floater was found and removed.
		Entity target = structure.NoteSign != null ? structure.NoteSign : structure.Property == Entity.Properties.Read ? structure : null;
		ButtonFloater readFloater = readFloaters.Find(f => f.Entity == target);
		if (readFloater != null)
		{
			readFloaters.Remove(readFloater);
			Manager<MenuManager>.Instance.FloaterObjects.Remove(readFloater);
			HideNameBanner(structure);
		}
	}
	
	public void ShowNameBanner(Structure structure)
	{
		FloaterObject nameBannerFloater = nameBannerFloaters.Find(f => f.Entity == structure); // Pair Name Banners		
		if (nameBannerFloater != null)
			nameBannerFloater.ShowObject();
	}
	
	public void HideNameBanner(Structure structure)
	{
		FloaterObject nameBannerFloater = nameBannerFloaters.Find(f => f.Entity == structure); // Pair Name Banners		
		if (nameBannerFloater != null)
			nameBannerFloater.HideObject();
	}
}
