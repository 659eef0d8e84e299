using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a store tab shows for one of its categories, set in the tab's inspector by category id:
/// the category's items, a store front page of sets, or the currency offers. LinkedCategory is
/// the category the tab built for this content.
/// </summary>
[System.Serializable]
public class CatalogueContent
{
	#region Enumerations

	public enum ContentTypes
	{
		Category,
		StoreFront,
		Currency
	}

	#endregion

	#region Nested Types

	/// <summary>
	/// The sets of a store front page and the set opened from it, if any.
	/// </summary>
	[System.Serializable]
	public class StoreFrontPage
	{
		[SerializeField]
		private CatalogueStoreFrontSetList sets = new CatalogueStoreFrontSetList();

		private CatalogueStoreFrontSet selectedSet;

		public List<CatalogueStoreFrontSet> Sets
		{
			get
			{
				return sets.List;
			}
		}

		/// <summary>
		/// The theme or collection set whose items the category shows instead of the page; null
		/// shows the page.
		/// </summary>
		public CatalogueStoreFrontSet SelectedSet
		{
			get
			{
				return selectedSet;
			}
			set
			{
				selectedSet = value;
			}
		}
	}

	#endregion

	#region Inspector Variables

	[SerializeField]
	private string id = string.Empty;

	[SerializeField]
	private ContentTypes contentType = ContentTypes.Category;

	/// <summary>
	/// The title a store front badge shows for this content, looked up by id in the store's
	/// category names.
	/// </summary>
	[SerializeField]
	private string title = string.Empty;

	[SerializeField]
	private Color titleColor = Color.white;

	[SerializeField]
	private Color badgeColor = Color.white;

	/// <summary>
	/// The model a store front badge shows for this content.
	/// </summary>
	[SerializeField]
	private GameObject storeFrontObject = null;

	[SerializeField]
	private StoreFrontPage storeFront = new StoreFrontPage();

	#endregion

	#region Variables

	private Transform storeFrontChild;
	private CatalogueCategory linkedCategory;

	#endregion

	#region Properties

	public string Id
	{
		get
		{
			return id;
		}
	}

	public ContentTypes ContentType
	{
		get
		{
			return contentType;
		}
	}

	public string Title
	{
		get
		{
			return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/StoreManager", "CATEGORIES", id, title);
		}
	}

	public Color TitleColor
	{
		get
		{
			return titleColor;
		}
	}

	public Color BadgeColor
	{
		get
		{
			return badgeColor;
		}
	}

	public bool IsStoreFront
	{
		get
		{
			return contentType == ContentTypes.StoreFront;
		}
	}

	public StoreFrontPage StoreFront
	{
		get
		{
			return storeFront;
		}
	}

	public GameObject StoreFrontObject
	{
		get
		{
			return storeFrontObject;
		}
	}

	/// <summary>
	/// One copy of StoreFrontObject, made on first use, that a store front badge parents under
	/// itself.
	/// </summary>
	public Transform StoreFrontChild
	{
		get
		{
			if (storeFrontChild == null && storeFrontObject != null)
			{
				storeFrontChild = ((GameObject)Object.Instantiate(storeFrontObject)).transform;
			}

			return storeFrontChild;
		}
	}

	public CatalogueCategory LinkedCategory
	{
		get
		{
			return linkedCategory;
		}
		set
		{
			linkedCategory = value;
		}
	}

	#endregion

	#region Creation

	public CatalogueContent()
	{
	}

	/// <summary>
	/// The plain content of a category that has none set in the inspector.
	/// </summary>
	public CatalogueContent(string id, ContentTypes contentType)
	{
		this.id = id;
		this.contentType = contentType;
	}

	#endregion
}
