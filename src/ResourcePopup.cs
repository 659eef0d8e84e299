/*
 * Fills the silo popup each time it is enabled: one item badge per entry in the silo's item
 * collection, the fill bar, and the upgrade button. The Silo setter must be given the silo
 * structure before Enable, because the upgrade button's visibility and Upgrade both read it.
 * Without it, the button stays hidden and Upgrade does nothing. Upgrade hands the silo to the
 * build popup and switches to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The silo: the resources it holds, how full it is, and a button to upgrade it while it has a
/// next stage.
/// </summary>
public class ResourcePopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject itemBadgePrefab;

	#endregion

	#region Variables

	private Structure silo;

	private List<ItemBadge> itemBadges = new List<ItemBadge>();
	private ResourceIndicatorBar indicator;

	#endregion

	#region Properties

	public Structure Silo
	{
		set
		{
			silo = value;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Resources", cachedTransforms["PopupPanel"].FindChild("Content/Resources"));
		cachedTransforms.Add("UpgradeButton", cachedTransforms["PopupPanel"].FindChild("Content/UpgradeButton"));

		indicator = cachedTransforms["PopupPanel"].FindChild("Content/ResourceIndicatorBar").GetComponent<ResourceIndicatorBar>();
		indicator.InitializeBase();
	}

	#endregion

	#region Visibility

	public override void Enable()
	{
		base.Enable();

		ItemCollection resources = Manager<GameManager>.Instance.ItemSystem.Silo;

		// Only the badges made by this call are initialized. For example, with 3 existing badges
		// and 5 resources, just indexes 3 and 4 get Initialize.
		int madeBadges = itemBadges.Count;
		InitializeObjects(itemBadges, resources.Objects.Count, itemBadgePrefab, cachedTransforms["Resources"]);

		for (int i = 0; i < itemBadges.Count; i++)
		{
			if (i >= madeBadges)
			{
				itemBadges[i].Initialize(i, this);
			}

			// Badges past the resource count get null, so badges left over from a fuller silo are
			// emptied; only occupied badges are enabled.
			itemBadges[i].UpdateBadge(i < resources.Objects.Count ? resources.Objects[i] : null);

			if (itemBadges[i].Occupied)
			{
				itemBadges[i].Enable();
			}
		}

		cachedTransforms["Resources"].GetComponent<UIGrid>().Reposition();

		indicator.UpdateResources(resources.TotalStacks(), resources.MaxStacks);
		// The button is shown only while the silo has a next stage and no running game event.
		cachedTransforms["UpgradeButton"].gameObject.SetActive(silo != null && silo.NextStage != null && silo.GameEvent == null);
	}

	#endregion

	#region Buttons

	/// <summary>
	/// Opens the silo's upgrade.
	/// </summary>
	public void Upgrade()
	{
		if (silo == null || silo.NextStage == null)
		{
			return;
		}

		((BuildPopup)Manager<MenuManager>.Instance.Get<Popup>("BuildPopup")).Structure = silo;
		Manager<MenuManager>.Instance.Set<Popup>("BuildPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion
}
