using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory page of the inventory popup: a grid of item badges for the player's inventory,
/// and an information panel for the badge selected, with a button to use the item.
/// </summary>
public class InventoryTab : Tab
{
	#region Inspector Variables

	[SerializeField]
	private GameObject itemBadgePrefab;

	[SerializeField]
	private int badgeCount = 20;

	#endregion

	#region Variables

	private List<ItemBadge> itemBadges = new List<ItemBadge>();
	private ItemBadge selectedBadge;

	private UIGrid itemGrid;
	private UILabel titleLabel;
	private UILabel descriptionLabel;

	#endregion

	#region Properties

	private ItemCollection Inventory
	{
		get
		{
			return Manager<GameManager>.Instance.ItemSystem.Inventory;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("ItemGrid", CachedTransform.FindChild("Content/ItemGrid"));
		cachedTransforms.Add("InformationPanel", CachedTransform.FindChild("Content/InformationPanel"));

		itemGrid = cachedTransforms["ItemGrid"].GetComponent<UIGrid>();
		titleLabel = cachedTransforms["InformationPanel"].FindChild("Title").GetComponent<UILabel>();
		descriptionLabel = cachedTransforms["InformationPanel"].FindChild("Description").GetComponent<UILabel>();

		UpdateDragCamera(dragCamera);
	}

	protected override void Initialize()
	{
		base.Initialize();

		InitializeObjects(itemBadges, badgeCount, itemBadgePrefab, cachedTransforms["ItemGrid"]);
		for (int i = 0; i < itemBadges.Count; i++)
		{
			itemBadges[i].Initialize(i, this);
		}
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		UpdateInventory();

		// The selection survives while its item is still there; otherwise the first item is
		// selected.
		UpdateSelection(selectedBadge != null && selectedBadge.Occupied ? selectedBadge : itemBadges.Find(b => b.Occupied));
	}

	#endregion

	#region Inventory

	/// <summary>
	/// Redraws the badges from the inventory when it changed or another screen drew it last.
	/// </summary>
	public void UpdateInventory()
	{
		if (!initialized)
		{
			return;
		}

		if (Inventory.Changed || Inventory.LastUI != this)
		{
			// More items than badges: the missing badges are made.
			int madeBadges = itemBadges.Count;
			InitializeObjects(itemBadges, Inventory.Objects.Count, itemBadgePrefab, cachedTransforms["ItemGrid"]);

			for (int i = 0; i < itemBadges.Count; i++)
			{
				if (i >= madeBadges)
				{
					itemBadges[i].Initialize(i, this);
				}

				itemBadges[i].UpdateBadge(i < Inventory.Objects.Count ? Inventory.Objects[i] : null);
			}

			Inventory.Changed = false;
			Inventory.LastUI = this;

			itemGrid.Reposition();
		}

		if (selectedBadge != null && selectedBadge.Free)
		{
			UpdateSelection(null);
		}
	}

	/// <summary>
	/// Selects the first badge that matches.
	/// </summary>
	public void FindSelection(Predicate<ItemBadge> match)
	{
		ItemBadge badge = itemBadges.Find(match);

		if (badge != null)
		{
			UpdateSelection(badge);
		}
	}

	/// <summary>
	/// A tapped badge (sent by the badge itself): it shows as selected and its item fills the
	/// information panel.
	/// </summary>
	public void UpdateSelection(ItemBadge badge)
	{
		if (selectedBadge != null && selectedBadge != badge)
		{
			selectedBadge.UpdateSelected(false);
		}

		selectedBadge = badge;

		if (selectedBadge != null)
		{
			selectedBadge.UpdateSelected(true);
		}

		UpdateInformation();
	}

	private void UpdateInformation()
	{
		bool filled = selectedBadge != null && selectedBadge.Occupied;

		cachedTransforms["InformationPanel"].gameObject.SetActive(filled);

		if (filled)
		{
			titleLabel.text = selectedBadge.Item.LocalizedDisplayName;
			descriptionLabel.text = selectedBadge.Item.LocalizedDescription;
		}
	}

	/// <summary>
	/// Uses the selected item (equips, deploys or eats it) and closes the popup so the player
	/// sees it.
	/// </summary>
	public void Use()
	{
		if (selectedBadge == null || !selectedBadge.Selectable)
		{
			return;
		}

		Manager<GameManager>.Instance.ItemSystem.UseItem(selectedBadge.Item);
		Manager<MenuManager>.Instance.InventoryPopup.Close();
	}

	#endregion
}
