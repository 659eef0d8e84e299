/*
 * Shows one storefront set as a catalogue badge and reacts to a press on it. InitializeBase caches
 * child transforms, labels, mesh filters and renderers under string keys. UpdateBadge first calls
 * Reset to clear the last set, then turns on one title variant and fills preview slots according
 * to the set type. There are three slots, CenterObject, LeftObject and RightObject, and each holds
 * a mesh object with male and female head children. Prefab previews are moved under PrefabHolder
 * while shown and detached again by Reset. View reads the stored set to focus an item, a category
 * or currency, or to load the set into the current store tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CatalogueStoreFrontBadge : CatalogueObjectBadge
{
	/// <summary>
	/// Set from the last UpdateBadge call; View reads it, so View needs UpdateBadge to have run
	/// first.
	/// </summary>
	private CatalogueStoreFrontSet catalogueStoreFrontSet;

	/// <summary>
	/// Mesh filter inside the category title banner; Category and Currency sets give it the
	/// category mesh.
	/// </summary>
	private MeshFilter cachedCategoryMeshFilter;

	/// <summary>
	/// Captured from the title label at initialisation and passed to BadgeTitleColor as the
	/// fallback colour.
	/// </summary>
	private Color defaultTextColor;

	/// <summary>
	/// Keyed only by slot id; ResetGraphics walks this dictionary, so it visits the three slots and
	/// never the head keys that cachedRenderers also holds.
	/// </summary>
	private Dictionary<string, MeshFilter> cachedMeshFilters = new Dictionary<string, MeshFilter>();

	private Dictionary<string, Renderer> cachedRenderers = new Dictionary<string, Renderer>();

	/// <summary>
	/// Prefab transform currently parented under PrefabHolder, or null; Reset uses it to detach the
	/// prefab.
	/// </summary>
	private Transform childObject;

	private UISprite backgroundSprite;

	/// <summary>
	/// Captured from the background sprite at initialisation and passed to BadgeColor as the
	/// fallback colour.
	/// </summary>
	private Color defaultBadgeColor;

	/// <summary>
	/// Every cache is filled with Dictionary.Add, which throws on a duplicate key, so this must run
	/// exactly once per instance and before UpdateBadge.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();
		contentType = CatalogueBadge.ContentTypes.StoreFront;
		SetGraphics("CenterObject");
		SetGraphics("LeftObject");
		SetGraphics("RightObject");
		cachedTransforms.Add("Banner", CachedTransform.FindChild("TextBannerPanel"));
		cachedTransforms.Add("Title", CachedTransform.FindChild("Title"));
		cachedTransforms.Add("CategoryTitle", CachedTransform.FindChild("CategoryTitleBanner"));
		cachedTransforms.Add("PrefabHolder", CachedTransform.FindChild("PrefabHolder"));
		cachedTransforms.Add("VIP", CachedTransform.FindChild("VIP"));
		cachedLabels.Add("Title", cachedTransforms["Title"].GetComponent<UILabel>());
		cachedLabels.Add("BannerTitle", cachedTransforms["Banner"].FindChild("Title").GetComponent<UILabel>());
		cachedLabels.Add("CategoryTitle", cachedTransforms["CategoryTitle"].FindChild("Title").GetComponent<UILabel>());
		cachedCategoryMeshFilter = cachedTransforms["CategoryTitle"].FindChild("Object").GetComponent<MeshFilter>();
		backgroundSprite = CachedTransform.FindChild("InnerBackground/Background").GetComponent<UISprite>();
		// Read before any set recolours them, so these hold the prefab's own colours.
		defaultTextColor = cachedLabels["Title"].color;
		defaultBadgeColor = backgroundSprite.color;
	}

	public void UpdateBadge(CatalogueStoreFrontSet catalogueStoreFrontSet)
	{
		// Clears the slots and any previous child prefab before the new set is drawn.
		Reset();
		this.catalogueStoreFrontSet = catalogueStoreFrontSet;
		// At most one title variant is visible: the banner when HasTextBanner is set, otherwise
		// the category title if CatalogueContent exists, otherwise the plain title.
		cachedTransforms["Banner"].gameObject.SetActive(catalogueStoreFrontSet.HasTextBanner);
		cachedTransforms["CategoryTitle"].gameObject.SetActive(!catalogueStoreFrontSet.HasTextBanner && catalogueStoreFrontSet.CatalogueContent != null);
		cachedTransforms["Title"].gameObject.SetActive(!catalogueStoreFrontSet.HasTextBanner && catalogueStoreFrontSet.CatalogueContent == null);
		cachedTransforms["VIP"].gameObject.SetActive(catalogueStoreFrontSet.SubscriptionRequired);
		cachedLabels["Title"].text = catalogueStoreFrontSet.BadgeTitle;
		cachedLabels["CategoryTitle"].text = catalogueStoreFrontSet.BadgeTitle;
		cachedLabels["BannerTitle"].text = catalogueStoreFrontSet.LocalizedTitle;
		cachedLabels["Title"].color = catalogueStoreFrontSet.BadgeTitleColor(defaultTextColor);
		cachedLabels["CategoryTitle"].color = catalogueStoreFrontSet.BadgeTitleColor(defaultTextColor);
		backgroundSprite.color = catalogueStoreFrontSet.BadgeColor(defaultBadgeColor);
		switch (catalogueStoreFrontSet.Type)
		{
		case CatalogueStoreFrontSet.Types.Item:
			// Only the first available item is previewed; a null first entry leaves the centre
			// slot hidden after Reset.
			if (catalogueStoreFrontSet.AvailableItems.First() != null)
			{
				UpdateGraphics("CenterObject", catalogueStoreFrontSet.AvailableItems.First());
			}
			break;
		case CatalogueStoreFrontSet.Types.Collection:
			switch (catalogueStoreFrontSet.CollectionPreviewType)
			{
			case CatalogueStoreFrontSet.CollectionPreviewTypes.OneRandomItem:
			case CatalogueStoreFrontSet.CollectionPreviewTypes.OneSpecificItem:
				// Preview ids are looked up in the item system's objects. One-item modes use the
				// centre slot and two-item modes use the left and right slots.
				UpdateGraphics("CenterObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.FirstPreview].Component);
				break;
			case CatalogueStoreFrontSet.CollectionPreviewTypes.TwoRandomItems:
			case CatalogueStoreFrontSet.CollectionPreviewTypes.TwoSpecificItems:
				UpdateGraphics("LeftObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.FirstPreview].Component);
				UpdateGraphics("RightObject", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[catalogueStoreFrontSet.SecondPreview].Component);
				break;
			case CatalogueStoreFrontSet.CollectionPreviewTypes.CustomPrefab:
				if (catalogueStoreFrontSet.CustomCollectionObject != null)
				{
					SetChildObject(catalogueStoreFrontSet.CustomCollectionObject);
				}
				break;
			}
			break;
		case CatalogueStoreFrontSet.Types.Category:
		case CatalogueStoreFrontSet.Types.Currency:
			if (catalogueStoreFrontSet.CatalogueContent != null)
			{
				if (catalogueStoreFrontSet.CatalogueContent.StoreFrontObject != null)
				{
					SetChildObject(catalogueStoreFrontSet.CatalogueContent.StoreFrontChild);
				}
				// The banner mesh is looked up in GameResources.Categories by the content's Id.
				cachedCategoryMeshFilter.sharedMesh = GameResources.Categories[catalogueStoreFrontSet.CatalogueContent.Id];
			}
			break;
		case CatalogueStoreFrontSet.Types.Theme:
			if (Manager<ThemeEventManager>.Instance.GetEvent(catalogueStoreFrontSet.Theme).ThemePackChild != null)
			{
				SetChildObject(Manager<ThemeEventManager>.Instance.GetEvent(catalogueStoreFrontSet.Theme).ThemePackChild);
			}
			break;
		}
	}

	/// <summary>
	/// Moves a transform owned elsewhere into PrefabHolder rather than copying it. ResetLocal
	/// places it at the holder's origin, and SetLayer gives it the badge's render layer.
	/// </summary>
	private void SetChildObject(Transform child)
	{
		childObject = child;
		childObject.parent = cachedTransforms["PrefabHolder"];
		childObject.gameObject.SetActive(true);
		childObject.ResetLocal();
		SetLayer(childObject.gameObject);
	}

	/// <summary>
	/// Caches the "id/Object" child, its mesh filter and its renderer under id, then caches that
	/// slot's head children.
	/// </summary>
	private void SetGraphics(string id)
	{
		cachedTransforms.Add(id, CachedTransform.FindChild(string.Format("{0}/Object", id)));
		cachedMeshFilters.Add(id, cachedTransforms[id].GetComponent<MeshFilter>());
		cachedRenderers.Add(id, cachedTransforms[id].GetComponent<Renderer>());
		InitializeHeads(id);
	}

	/// <summary>
	/// Head keys are the slot id plus a suffix; for example "LeftObject" gives "LeftObjectHeadMale"
	/// and "LeftObjectHeadFemale".
	/// </summary>
	protected void InitializeHeads(string id)
	{
		string maleHeadId = string.Format("{0}HeadMale", id);
		string femaleHeadId = string.Format("{0}HeadFemale", id);
		cachedTransforms.Add(maleHeadId, cachedTransforms[id].FindChild("HeadMale"));
		cachedTransforms.Add(femaleHeadId, cachedTransforms[id].FindChild("HeadFemale"));
		cachedRenderers.Add(maleHeadId, cachedTransforms[maleHeadId].GetComponent<Renderer>());
		cachedRenderers.Add(femaleHeadId, cachedTransforms[femaleHeadId].GetComponent<Renderer>());
	}

	/// <summary>
	/// Applies the item's inventory transform, mesh, materials and heads, then activates the slot
	/// container that ResetGraphics hid.
	/// </summary>
	private void UpdateGraphics(string id, Item item)
	{
		cachedTransforms[id].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
		item.UpdateMesh(cachedMeshFilters[id]);
		item.UpdateMaterials(cachedRenderers[id], false);
		UpdateHeads(id, item);
		cachedTransforms[id].parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// A head is shown only for a non-null item whose current stage flags it. The DYNAMIC material
	/// is assigned even when the head is hidden.
	/// </summary>
	public void UpdateHeads(string id, Item item)
	{
		string maleHeadId = string.Format("{0}HeadMale", id);
		string femaleHeadId = string.Format("{0}HeadFemale", id);
		SetActive(cachedTransforms[maleHeadId].gameObject, item != null && item.CurrentStage.IsMaleHeadgear);
		SetActive(cachedTransforms[femaleHeadId].gameObject, item != null && item.CurrentStage.IsFemaleHeadgear);
		cachedRenderers[maleHeadId].sharedMaterial = GameResources.Materials["DYNAMIC"];
		cachedRenderers[femaleHeadId].sharedMaterial = GameResources.Materials["DYNAMIC"];
	}

	/// <summary>
	/// For each slot, clears the mesh, replaces the materials with a one-entry empty array, hides
	/// both heads by passing a null item, and hides the slot container.
	/// </summary>
	private void ResetGraphics()
	{
		foreach (KeyValuePair<string, MeshFilter> cachedMeshFilter in cachedMeshFilters)
		{
			cachedMeshFilters[cachedMeshFilter.Key].sharedMesh = null;
			cachedRenderers[cachedMeshFilter.Key].sharedMaterials = new Material[1];
			UpdateHeads(cachedMeshFilter.Key, null);
			cachedTransforms[cachedMeshFilter.Key].parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Casts the inventory popup's selected tab, so the popup must be on a
	/// StoreTab&lt;CatalogueBadge&gt; when a badge is pressed.
	/// </summary>
	public void View()
	{
		StoreTab<CatalogueBadge> storeTab = (StoreTab<CatalogueBadge>)Manager<MenuManager>.Instance.InventoryPopup.SelectedTab;
		switch (catalogueStoreFrontSet.Type)
		{
		case CatalogueStoreFrontSet.Types.Item:
			if (catalogueStoreFrontSet.AvailableItems.First() != null)
			{
				catalogueStoreFrontSet.AvailableItems.First().FocusInCatalogue(false);
			}
			break;
		case CatalogueStoreFrontSet.Types.Category:
			if (catalogueStoreFrontSet.CatalogueContent != null)
			{
				// Content that is itself a category opens its linked category; any other content
				// opens the first subcategory of its linked category.
				CatalogueCategory catalogueCategory = ((catalogueStoreFrontSet.CatalogueContent.ContentType == CatalogueContent.ContentTypes.Category) ? catalogueStoreFrontSet.CatalogueContent.LinkedCategory : catalogueStoreFrontSet.CatalogueContent.LinkedCategory.Subcategories.First());
				storeTab.UpdateCategory(catalogueCategory, null, true, true);
				// Selects the tab button whose Category matches; List.Find yields null when none
				// matches.
				storeTab.UpdateSelection(storeTab.CatalogueTabButtons.Find((CatalogueTabButton b) => b.Category == catalogueCategory));
			}
			break;
		case CatalogueStoreFrontSet.Types.Currency:
			storeTab.FocusCurrency();
			break;
		case CatalogueStoreFrontSet.Types.Theme:
		case CatalogueStoreFrontSet.Types.Collection:
			// Stores this set as the current category's selected storefront set, replaces the
			// category's items with the set's items, and redraws the category.
			storeTab.SelectedCategory.Content.StoreFront.SelectedSet = catalogueStoreFrontSet;
			storeTab.SelectedCategory.Items = catalogueStoreFrontSet.AvailableItems;
			storeTab.RefreshCurrentCategory(null);
			break;
		}
	}

	/// <summary>
	/// The child prefab is hidden and unparented only while it still sits under PrefabHolder. If it
	/// has been moved since, it is left alone and only the reference is dropped.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		ResetGraphics();
		if (childObject != null)
		{
			if (childObject.parent == cachedTransforms["PrefabHolder"])
			{
				childObject.gameObject.SetActive(false);
				childObject.parent = null;
			}
			childObject = null;
		}
	}
}
