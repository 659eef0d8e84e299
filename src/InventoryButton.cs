/*
 * Inventory button that shows either a category icon or the default pouch. The icon appears when
 * an item is linked to a catalogue or outfit category and is purchasable, outside the intro
 * tutorial. Opening it then focuses that item in the catalogue. Otherwise it opens the inventory
 * popup and reports the OpenInventory tutorial condition. An optional QuickInventory child is
 * initialised with it.
 */
using UnityEngine;

public class InventoryButton : UIObject
{
	#region Variable(s)

	private bool customIcon;
	private QuickInventory quickInventory;
	private Item item;
	private MeshFilter cachedMeshFilter;

	#endregion

	#region Properties

	public QuickInventory QuickInventory { get { return quickInventory; } }

	#endregion

	#region Initialiazation

	public override void InitializeBase()
	{
		// Cached Transforms
		base.InitializeBase();

		cachedTransforms.Add("Icon", CachedTransform.FindChild("Inventory/Icon"));
		cachedTransforms.Add("Pouch", CachedTransform.FindChild("Inventory/Pouch"));

		cachedMeshFilter = cachedTransforms["Icon"].GetComponent<MeshFilter>();

		// Without a QuickInventory child, quickInventory stays null.
		if(CachedTransform.FindChild("QuickInventory") != null)
		{
			quickInventory = CachedTransform.FindChild("QuickInventory").GetComponent<QuickInventory>();
			quickInventory.InitializeBase();
		}
	}

	#endregion

	#region Methods

	public void UpdateIcon(Item _item)
	{
		item = _item;
		// Requires the intro tutorial to be off, a non-null item, at least one linked category,
		// and IsPurchasable().
		customIcon = !Manager<TutorialManager>.Instance.IntroTutorial && item != null && (item.LinkedCatalogueCategory != null || item.LinkedOutfitCategory != null) && item.Data.IsPurchasable();
		cachedTransforms["Icon"].gameObject.SetActive(customIcon);
		cachedTransforms["Pouch"].gameObject.SetActive(!customIcon);
		
		if(customIcon)
		{
			// The catalogue category takes precedence. Its ID indexes GameResources.Categories for
			// the mesh.
			cachedMeshFilter.sharedMesh = (item.LinkedCatalogueCategory != null ? GameResources.Categories[item.LinkedCatalogueCategory.ID] : GameResources.Categories[item.LinkedOutfitCategory.ID]);
		}
	}

	public void OpenInventory()
	{
		// Uses the customIcon decided by the last UpdateIcon call.
		if(customIcon)
		{
			item.FocusInCatalogue(false);
		}
		else
		{
			Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			// The tutorial condition is reported after the popup is set.
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenInventory);
		}
	}
	
	#endregion
}
