/*
 * Acts as one category tab inside the catalogue store tab. It shows the category's icon on both
 * its default and selected looks, and hides itself when there is no usable category. On press it
 * clears the back button's remembered item, then asks the owning tab to select it.
 */
using UnityEngine;

public class CatalogueTabButton : UIObject {
	private StoreTab<CatalogueBadge> assignedUI;
	private CatalogueCategory category;

	private MeshFilter cachedMeshFilterDefault;
	private MeshFilter cachedMeshFilterSelected;

	#region Accessors

		public CatalogueCategory Category { get { return category; } }

	#endregion

	public override void InitializeBase() {
		base.InitializeBase();

		cachedTransforms.Add("Default", CachedTransform.FindChild("Default"));
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Selected"));

		cachedMeshFilterDefault = cachedTransforms["Default"].FindChild("Object").GetComponent<MeshFilter>();
		cachedMeshFilterSelected = cachedTransforms["Selected"].FindChild("Object").GetComponent<MeshFilter>();
	}

	public void Initialize<T>(StoreTab<T> assignedUI) where T : UIObject {
		// The as cast yields null for any StoreTab whose type argument is not CatalogueBadge.
		this.assignedUI = assignedUI as StoreTab<CatalogueBadge>;
	}

	public void UpdateCategory(CatalogueCategory category, bool checkFilled = false) {
		this.category = category;

		// With checkFilled set, a category that is not IsActive is hidden, just like a null one.
		if (category != null && (!checkFilled || category.IsActive)) {
			UpdateMesh(category.ID);
			Enable();
		} else {
			Disable();
		}
	}

	public void SelectTab() {
		CataloguePreviousButton.ResetPrevious();
		assignedUI.UpdateSelection(this);
	}

	public void UpdateMesh(string id) {
		cachedMeshFilterDefault.sharedMesh = GameResources.Categories[id];
		cachedMeshFilterSelected.sharedMesh = GameResources.Categories[id];
	}

	public void UpdateSelected(bool selected) {
		cachedTransforms["Default"].gameObject.SetActive(!selected);
		cachedTransforms["Selected"].gameObject.SetActive(selected);
	}
}
