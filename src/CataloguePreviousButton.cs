/*
 * Drives the catalogue's back button, which returns either to a remembered item or to the previous
 * category. The item, category and storefront set to return to live in static fields, so every
 * instance and the static Focus method share one slot. UpdateButton switches between the Active
 * and Inactive children and shows either the focused item's mesh or the category icon. Previous
 * first tries Focus and otherwise steps the linked tab back one category.
 */
using UnityEngine;

public class CataloguePreviousButton : UIObject {
	private static CatalogueCategory focusedCategory;
	private static CatalogueStoreFrontSet focusedSet;
	private static Item focusedItem = null;

	[SerializeField] private UIObject linkedStoreTab;

	private MeshFilter cachedMeshFilter;
	private Renderer cachedRenderer;
	private Material[] baseMaterials;

	#region Accessors

		public static Item FocusedItem { get { return focusedItem; } set { focusedItem = value; } }

		public static CatalogueCategory FocusedCategory { get { return focusedCategory; } set { focusedCategory = value; } }
		public static CatalogueStoreFrontSet FocusedSet { get { return focusedSet; } set { focusedSet = value; } }

	#endregion

	public override void InitializeBase() {
		base.InitializeBase();
		
		cachedTransforms.Add("Active", CachedTransform.FindChild("Active"));
		cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));
		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Active/ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		
		cachedMeshFilter = cachedTransforms["ObjectHolder"].FindChild("Object").GetComponent<MeshFilter>();
		cachedRenderer = cachedTransforms["ObjectHolder"].FindChild("Object").GetComponent<Renderer>();
		// Keeps the renderer's starting materials so that the category icon can restore them after
		// an item's materials were applied.
		baseMaterials = cachedRenderer.sharedMaterials;

		InitializeHeads(true);
	}

	public void UpdateButton(string targetCategory, bool resetStatic = false) {
		bool isActive = IsActive(targetCategory);

		cachedTransforms["Active"].gameObject.SetActive(isActive);
		cachedTransforms["Inactive"].gameObject.SetActive(!isActive);

		UpdateHeads(FocusedItem);

		if (FocusedItem != null) {
			UpdateIcon(FocusedItem);
		} else {
			UpdateIcon(targetCategory);
		}
	}

	public void UpdateIcon(string targetCategory) {
		// Undoes the item transform and the 180 degree turn set by the item overload before
		// showing a category mesh. An empty category leaves no mesh at all.
		cachedTransforms["Object"].ResetLocal();
		cachedTransforms["ObjectHolder"].localEulerAngles = Vector3.zero;

		cachedMeshFilter.sharedMesh = string.IsNullOrEmpty(targetCategory) ? null : GameResources.Categories[targetCategory];
		cachedRenderer.sharedMaterials = baseMaterials;
	}

	public void UpdateIcon(Item item) {
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
		cachedTransforms["ObjectHolder"].localEulerAngles = new Vector3(0, 180, 0);

		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer, false);
	}

	private bool IsActive(string targetCategory) {
		return !string.IsNullOrEmpty(targetCategory) || FocusedItem != null;
	}

	public void Previous() {
		if (!Focus()) {
			((StoreTab<CatalogueBadge>)linkedStoreTab).PreviousCategory();
		}
	}

	public static bool Focus() {
		if (focusedItem != null) {
			// Copies the statics into locals first, because ResetPrevious clears them before they
			// are used below.
			Item item = focusedItem;
			CatalogueCategory targetCateogry = focusedCategory;
			CatalogueStoreFrontSet focusedSet = CataloguePreviousButton.focusedSet;

			ResetPrevious();

			// With a remembered set, the tab switches to the category, the set and its available
			// items are restored, and the list refreshes around the item. Without a set, the item
			// focuses itself in the catalogue.
			if (focusedSet != null) {
				StoreTab<CatalogueBadge> tab = (StoreTab<CatalogueBadge>)Manager<MenuManager>.Instance.InventoryPopup.SelectedTab;

				tab.UpdateCategory(targetCateogry, (Item)null, true, true);
				tab.UpdateSelection(tab.CatalogueTabButtons.Find(b => b.Category == targetCateogry));

				tab.SelectedCategory.Content.StoreFront.SelectedSet = focusedSet;
				tab.SelectedCategory.Items = focusedSet.AvailableItems;
				tab.RefreshCurrentCategory(item);
			} else {
				item.FocusInCatalogue(false);
			}

			return true;
		}

		return false;
	}

	public static void ResetPrevious() {
		focusedItem = null;
		focusedCategory = null;
		focusedSet = null;
	}
}
