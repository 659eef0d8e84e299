/*
 * Drives the in-game HUD. It finds and initializes its child widgets, creates quest, starter pack,
 * daily challenge and social buttons inside two UIGrids, and refreshes them from the quest,
 * starter pack, Facebook and tutorial managers. InitializeBase has to run first, because every
 * later method reads the components and cachedTransforms entries it sets up. MenuMode switches
 * between the equipment button and the tool bar. UpdateVisibility hides or restores HUD parts
 * based on the player's world layer and whether interaction is allowed, and each refresh path
 * repositions the grids after changing buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameMenu : Menu
{
	public enum MenuModes
	{
		Default = 0,
		ToolMode = 1
	}
	
	[SerializeField]
	private GameObject questButtonPrefab;
	[SerializeField]
	private GameObject starterPackButtonPrefab;
	[SerializeField]
	private GameObject facebookSendObjectButtonPrefab;
	[SerializeField]
	private GameObject facebookReceivedObjectButtonPrefab;
	[SerializeField]
	private GameObject facebookInviteFriendsObjectButtonPrefab;
	[SerializeField]
	private GameObject dailyChallengeButtonPrefab;
	
	private InGameMenu.MenuModes menuMode;
	private EquipmentButton equipmentButton;
	private InventoryButton inventoryButton;
	private ChatButton chatButton;
	private XPBar xpBar;
	private ToolBar toolBar;
	private TextBar textBar;
	/// <summary>
	/// InitializeButtons fills this with three buttons, and UpdateQuests indexes 0 to 2.
	/// </summary>
	private List<QuestButton> questButtons = new List<QuestButton>();
	/// <summary>
	/// Filled with a single button, which UpdateStarterPacks addresses at index 0.
	/// </summary>
	private List<StarterPackButton> starterPackButtons = new List<StarterPackButton>();
	private DailyChallengeButton dailyChallengeButton;
	private FacebookSendObjectButton facebookSendObjectButton;
	private FacebookReceivedObjectButton facebookReceivedObjectButton;
	private FacebookInviteFriendsObjectButton facebookInviteFriendsObjectButton;
	private UIGrid questButtonGrid;
	private UIGrid facebookButtonGrid;
	
	public InGameMenu.MenuModes MenuMode {
		
		get {			
			return menuMode;
		}
		set {			
			// Assigning the current mode again does nothing, so the achievement call and the
			// enable/disable switch run only on a real change.
			if (menuMode != value) {
				menuMode = value;
				switch (menuMode) {
				case InGameMenu.MenuModes.Default:
					equipmentButton.Enable();
					ToolBar.Disable();
				break;
				case InGameMenu.MenuModes.ToolMode:
					// The achievement handler is notified each time ToolMode is entered.
					Manager<AchievementsManager>.Instance.HandleEquipmentAction(ItemEquipmentData.Actions.ToolMode, false); // Achievement
					equipmentButton.Disable();
					ToolBar.Enable();
				break;
				default:
				break;
				}			
			}
		}
	}
	
	public EquipmentButton EquipmentButton {

		get {			
			return equipmentButton;
		}
	}
	public InventoryButton InventoryButton {
		
		get {			
			return inventoryButton;
		}
	}
	public ChatButton ChatButton {
		
		get {		
			return chatButton;
		}
	}
	public XPBar XPBar {

		get {
			return xpBar;
		}
	}
	public ToolBar ToolBar {

		get {
			return toolBar;
		}
	}
	public TextBar TextBar {

		get {
			return textBar;
		}
	}	
	public List<QuestButton> QuestButtons {
		
		get {
			return questButtons;
		}
	}
	public List<StarterPackButton> StarterPackButtons {

		get {
			return starterPackButtons;
		}
	}
	public DailyChallengeButton DailyChallengeButton {
		
		get {
			return dailyChallengeButton;
		}
	}
	
	public override void InitializeBase()
	{
		base.InitializeBase();

		InitializeComponents();
		InitializeButtons();
	}

	private void InitializeComponents()
	{
		cachedTransforms.Add("WorldMapButton", CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton"));
		cachedTransforms.Add("SpeedUps", CachedTransform.FindChild("Anchor_TopRight/SpeedUpsButton"));
		cachedTransforms.Add("EquipmentButton", CachedTransform.FindChild("Anchor_BottomRight/EquipmentButton"));
		cachedTransforms.Add("ToolBar", CachedTransform.FindChild("Anchor_BottomRight/ToolBar"));
		
		equipmentButton = CachedTransform.FindChild("Anchor_BottomRight/EquipmentButton").GetComponent<EquipmentButton>();		
		inventoryButton = CachedTransform.FindChild("Anchor_TopLeft/InventoryButton").GetComponent<InventoryButton>();
		xpBar = CachedTransform.FindChild("Anchor_Top/XPBarPanel/XPBar").GetComponent<XPBar>();
		textBar = CachedTransform.FindChild("Anchor_Top/TextBarPanel/TextBar").GetComponent<TextBar>();		
		// The tool bar comes from the cached "ToolBar" entry added above, so that entry must be
		// added first.
		toolBar = ((Transform)cachedTransforms["ToolBar"]).GetComponent<ToolBar>();
										
		// Each widget is initialized right after it is found, before any Update method can touch
		// it.
		equipmentButton.InitializeBase();
		inventoryButton.InitializeBase();
		xpBar.InitializeBase();
		textBar.InitializeBase();
		toolBar.InitializeBase();

		// UpdateVisibility checks that "ChatButton" is present before using it, and UpdateFeedback
		// null-checks chatButton.
		cachedTransforms.Add("ChatButton", CachedTransform.FindChild("Anchor_BottomLeft/ChatButton"));
		chatButton = CachedTransform.FindChild("Anchor_BottomLeft/ChatButton").GetComponent<ChatButton>();
		chatButton.InitializeBase();
	}
	
	public void HandleFishing(bool isActive)
	{
		// While interaction is not allowed, the call changes nothing, so the equipment and world
		// map buttons keep their current state.
		if (IsTouchOrMouseInteractionAllowed() == true)
		{
			if (isActive == true)
			{
				equipmentButton.Disable();
				((Transform)cachedTransforms["WorldMapButton"]).gameObject.SetActive(false);
			}
			else
			{
				equipmentButton.Enable();
				((Transform)cachedTransforms["WorldMapButton"]).gameObject.SetActive(true);
			}
		}
	}
	
	private void InitializeButtons()
	{
		cachedTransforms.Add("QuestButtonGrid", CachedTransform.FindChild("Anchor_Left/QuestButtonGrid"));
		cachedTransforms.Add("FacebookButtonGrid", CachedTransform.FindChild("Anchor_Right/FacebookButtonGrid"));
		
		questButtonGrid = ((Transform)cachedTransforms["QuestButtonGrid"]).GetComponent<UIGrid>();
		facebookButtonGrid = ((Transform)cachedTransforms["FacebookButtonGrid"]).GetComponent<UIGrid>();
		
		// Three quest buttons and one starter pack button share the quest grid.
		InitializeObjects(questButtons, 3, questButtonPrefab, cachedTransforms["QuestButtonGrid"], Vector3.zero);
		InitializeObjects(starterPackButtons, 1, starterPackButtonPrefab, cachedTransforms["QuestButtonGrid"], Vector3.zero);
		
		dailyChallengeButton = InitializeObject(dailyChallengeButtonPrefab, "01_DailyChallengeButton", cachedTransforms["FacebookButtonGrid"], Vector3.zero) as DailyChallengeButton;
		facebookSendObjectButton = InitializeObject(facebookSendObjectButtonPrefab, "02_FacebookSendObjectButton", cachedTransforms["FacebookButtonGrid"], Vector3.zero) as FacebookSendObjectButton;
		facebookReceivedObjectButton = InitializeObject(facebookReceivedObjectButtonPrefab, "03_FacebookReceivedObjectButton", cachedTransforms["FacebookButtonGrid"], Vector3.zero) as FacebookReceivedObjectButton;
		facebookInviteFriendsObjectButton = InitializeObject(facebookInviteFriendsObjectButtonPrefab, "04_FacebookInviteFriendsObjectButton", cachedTransforms["FacebookButtonGrid"], Vector3.zero) as FacebookInviteFriendsObjectButton;
		
		// Only the quest grid is repositioned here; Enable and the social updates reposition the
		// Facebook grid.
		questButtonGrid.Reposition();

	}
	
	public override void Enable()
	{
		// Button data is refreshed before base.Enable, and the starter pack feedback and grid
		// layout follow after it.
		UpdateFeedback();
				
		Manager<MenuManager>.Instance.BaseObjects.UpdateRecording();
		
		base.Enable();
		
		starterPackButtons.HandleAction((StarterPackButton b) => { b.HandleFeedback(); }); // Star Pack Special Case
		
		Manager<MenuManager>.Instance.FloaterObjects.Enable();
		
		questButtonGrid.Reposition();
		// Both grids are laid out again after the buttons have been updated and enabled.
		facebookButtonGrid.Reposition();
	}
	
	public void UpdateFeedback()
	{
		UpdateStarterPacks();
		UpdateSocial();
		UpdateQuests();
		UpdateDailyChallengeButton();
		xpBar.UpdateLevel();

		if (chatButton != null)
			chatButton.Refresh();
	}
	
	public void UpdateDailyChallengeButton()
	{
		dailyChallengeButton.Refresh();
	}
	
	public void UpdateSocial()
	{
		// The invite button is refreshed only outside the intro tutorial and while the player is
		// not logged in to Facebook.
		if (Manager<TutorialManager>.Instance.IntroTutorial == true || Manager<FacebookManager>.Instance.IsLoggedIn == true) return;
				
		facebookInviteFriendsObjectButton.UpdateInformation();		
		facebookButtonGrid.Reposition();
	}
	
	public void UpdateSocial(List<FBUser> sendRequests, List<FBUser> receiveRequests)
	{
		// Request lists are ignored until the game is ready and the intro tutorial is over.
		if (Manager<GameManager>.Instance.GameIsReady == false || Manager<TutorialManager>.Instance.IntroTutorial == true) return;

		// Once request lists arrive, the invite button is hidden and the grid shows the send and
		// received buttons instead.
		if (facebookInviteFriendsObjectButton.Enabled == true)
			facebookInviteFriendsObjectButton.Disable();
		
		facebookSendObjectButton.UpdateInformation(sendRequests);
		facebookReceivedObjectButton.UpdateInformation(receiveRequests);		
		facebookButtonGrid.Reposition();
	}
	
	public override void Disable()
	{
		// Any open quick inventory or quick equipment menu is closed before the HUD itself is
		// disabled.
		if (Manager<MenuManager>.Instance.QuickInventory.Open == true)
			Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenuWithReset(true);

		if (Manager<MenuManager>.Instance.QuickEquipment.Open == true)
			Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
		
		base.Disable();
		
		Manager<MenuManager>.Instance.FloaterObjects.Disable();
	}
	
	/// <summary>
	/// Leaving the game while the island is shown saves it first.
	/// </summary>
	private void OnApplicationQuit()
	{
		StartCoroutine(Manager<GameManager>.Instance.QuitGame());
	}

	public override void UpdateDragCamera()
	{
		inventoryButton.QuickInventory.UpdateDragCamera();
		equipmentButton.QuickEquipment.UpdateDragCamera();
	}
	
	public void UpdateStarterPacks()
	{
		// The loop runs once, for i = 0, which matches the single starter pack button. That button
		// gets the first active pack if it exists and IsNewStarterPack is false, otherwise null;
		// with no active packs it receives null.
		for (int i = 0; i >= 0; i--)
			starterPackButtons[i].UpdateStarterPack(Manager<StarterPackManager>.Instance.ActiveStarterPacks.Count > i && Manager<StarterPackManager>.Instance.ActiveStarterPacks[i].IsNewStarterPack == false ? Manager<StarterPackManager>.Instance.ActiveStarterPacks[i] : null);

		questButtonGrid.Reposition();
	}
	
	public void UpdateQuests()
	{
		// Each of the three buttons gets the quest tree at its index or null. With two active
		// trees, questButtons[2] receives null, and buttons 1 and 0 receive trees 1 and 0.
		for (int i = 2; i >= 0; i--)
			questButtons[i].UpdateQuest(Manager<QuestManager>.Instance.ActiveQuestTrees.Count > i ? Manager<QuestManager>.Instance.ActiveQuestTrees[i] : null);

		questButtonGrid.Reposition();
	}
	
	public override void UpdateVisibility(bool isHidden)
	{
		int worldLayer = Manager<GameManager>.Instance.Player.WorldLayer;
		// The quick inventory shows only when the HUD is not hidden and the layer is 0 or 1 (or
		// below) or exactly 13, so layer 5 hides it.
		Manager<MenuManager>.Instance.QuickInventory.gameObject.SetActive(isHidden == false && (worldLayer <= 1 || worldLayer == 13));
		
		// Standard Elements
		bool isValid = isHidden == false && (Manager<GameManager>.Instance.GameIsReady == false || IsTouchOrMouseInteractionAllowed() == true);

		if (cachedTransforms.ContainsKey("ChatButton"))
			((Transform)cachedTransforms["ChatButton"]).gameObject.SetActive(isValid);
		
		((Transform)cachedTransforms["WorldMapButton"]).gameObject.SetActive(isValid);		
		((Transform)cachedTransforms["QuestButtonGrid"]).gameObject.SetActive(isValid);
		((Transform)cachedTransforms["FacebookButtonGrid"]).gameObject.SetActive(isValid);
		Manager<MenuManager>.Instance.BaseObjects.ScreenshotButton.UpdateVisibility(isValid); // Special Case: Call from BaseObjectMenu
		
		// Hiding turns off just the element that belongs to the current mode.
		if (isHidden == true)
		{
			switch (menuMode) {
				case MenuModes.Default:
					equipmentButton.Disable();
				break;
				case MenuModes.ToolMode:
					toolBar.Disable();
				break;
			}
		}
		else
		{
			// Showing the HUD again runs the same full refresh as Enable.
			UpdateFeedback();	// Special Case
			
			starterPackButtons.HandleAction((StarterPackButton b) => { b.HandleFeedback(); }); // Star Pack Special Case
			
			questButtonGrid.Reposition();
			facebookButtonGrid.Reposition();	
			
			switch (menuMode) {
				case MenuModes.Default:
					// The equipment button comes back only on layers up to 1, which is narrower
					// than the quick inventory rule that also allows layer 13.
					if (worldLayer <= 1)
						equipmentButton.Enable();
				break;
				case MenuModes.ToolMode:
					toolBar.Enable();
				break;
			}
		}
	}
}
