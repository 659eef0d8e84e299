using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's big screen: a popup of tabs (inventory, catalogue, outfits, subscription,
/// progress, chat, settings) with a button for each. One tab shows at a time; StartTab opens the
/// popup on a tab, or switches to it while the popup is open.
/// </summary>
public class InventoryPopup : Popup
{
	#region Enumerations

	/// <summary>
	/// The tabs, each found under "PopupPanel/Content/Tabs" by this name, with its button under
	/// "PopupPanel/TabButtons" by this name followed by "Button".
	/// </summary>
	public enum TabPaths
	{
		InventoryTab,
		CatalogueTab,
		OutfitTab,
		SubscriptionTab,
		ProgressTab,
		ChatTab,
		AchievementsTab,
		SettingsTab
	}

	#endregion

	#region Variables

	private Dictionary<TabPaths, Tab> tabs = new Dictionary<TabPaths, Tab>();
	private Dictionary<TabPaths, TabButton> tabButtons = new Dictionary<TabPaths, TabButton>();

	private TabPaths selectedPath = TabPaths.InventoryTab;
	private TabPaths startTab = TabPaths.InventoryTab;

	#endregion

	#region Properties

	public Dictionary<TabPaths, Tab> Tabs
	{
		get
		{
			return tabs;
		}
	}

	public TabPaths SelectedPath
	{
		get
		{
			return selectedPath;
		}
	}

	public Tab SelectedTab
	{
		get
		{
			return tabs[selectedPath];
		}
	}

	/// <summary>
	/// Opens the popup on the tab, or switches to the tab when the popup is open. The next plain
	/// opening shows the inventory again.
	/// </summary>
	public TabPaths StartTab
	{
		set
		{
			startTab = value;

			if (Enabled)
			{
				SelectTab(startTab);
				startTab = TabPaths.InventoryTab;
			}
			else
			{
				Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			}
		}
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Finds every tab and its button; a path with no tab object (a build without chat, for
	/// example) has neither.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Tabs", cachedTransforms["PopupPanel"].FindChild("Content/Tabs"));
		cachedTransforms.Add("TabButtons", cachedTransforms["PopupPanel"].FindChild("TabButtons"));

		foreach (TabPaths path in Enum.GetValues(typeof(TabPaths)))
		{
			Transform tabTransform = cachedTransforms["Tabs"].FindChild(path.ToString());
			Transform buttonTransform = cachedTransforms["TabButtons"].FindChild(path + "Button");

			if (tabTransform != null)
			{
				Tab tab = tabTransform.GetComponent<Tab>();
				tab.InitializeBase();
				tab.gameObject.SetActive(false);
				tabs.Add(path, tab);
			}

			if (buttonTransform != null)
			{
				TabButton tabButton = buttonTransform.GetComponent<TabButton>();
				tabButton.InitializeBase();
				tabButton.Initialize(path);
				tabButtons.Add(path, tabButton);
			}
		}
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		SelectTab(startTab);
		startTab = TabPaths.InventoryTab;
	}

	public override void Disable()
	{
		if (tabs.ContainsKey(selectedPath))
		{
			tabs[selectedPath].Disable();
		}

		base.Disable();
	}

	#endregion

	#region Tabs

	/// <summary>
	/// A tapped tab button.
	/// </summary>
	public void UpdateSelection(TabButton tabButton)
	{
		SelectTab(tabButton.ID);
	}

	/// <summary>
	/// Shows the tab and hides the one shown before; reselecting the shown tab shows it again
	/// from its start.
	/// </summary>
	private void SelectTab(TabPaths path)
	{
		if (!tabs.ContainsKey(path))
		{
			return;
		}

		if (path != selectedPath && tabs.ContainsKey(selectedPath))
		{
			tabs[selectedPath].Disable();
		}

		selectedPath = path;

		foreach (KeyValuePair<TabPaths, TabButton> tabButton in tabButtons)
		{
			tabButton.Value.UpdateSelected(tabButton.Key == path);
		}

		tabs[path].Enable();
	}

	#endregion

	#region Catalogue

	private CatalogueTab CatalogueTab
	{
		get
		{
			return (CatalogueTab)tabs[TabPaths.CatalogueTab];
		}
	}

	private OutfitTab OutfitTab
	{
		get
		{
			return (OutfitTab)tabs[TabPaths.OutfitTab];
		}
	}

	/// <summary>
	/// Opens the catalogue on the item's category with the item first.
	/// </summary>
	public void FocusInCatalogueTab(Item item)
	{
		Item resource = item.Resource.Component;

		CatalogueTab.FocusItem(resource, resource.CurrentStage.StoreData.LinkedCatalogueCategory);
		StartTab = TabPaths.CatalogueTab;
	}

	public void FocusInOutfitTab(Item item)
	{
		Item resource = item.Resource.Component;

		OutfitTab.FocusItem(resource, resource.CurrentStage.StoreData.LinkedOutfitCategory);
		StartTab = TabPaths.OutfitTab;
	}

	/// <summary>
	/// Opens the catalogue on the currency offers.
	/// </summary>
	public void FocusCurrency()
	{
		StartTab = TabPaths.CatalogueTab;
		CatalogueTab.FocusCurrency();
	}

	public CatalogueCategory GetCatalogueCategory(ItemCategoryData categoryData)
	{
		return CatalogueTab.GetCategory(categoryData);
	}

	public CatalogueCategory GetOutfitCategory(ItemCategoryData categoryData)
	{
		return OutfitTab.GetCategory(categoryData);
	}

	#endregion
}
