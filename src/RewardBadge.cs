using UnityEngine;

/// <summary>
/// Shows one reward: a currency with its amount, an amount of XP, or an item with its mesh. Only
/// the part of the reward kind shown is active; subclasses add their own frame around it.
/// </summary>
public class RewardBadge : UIObject
{
	#region Variables

	protected Item item;

	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;

	private UILabel currencyLabel;
	private UILabel xpLabel;
	private UILabel itemLabel;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Currency", CachedTransform.FindChild("Content/Currency"));
		cachedTransforms.Add("Item", CachedTransform.FindChild("Content/Item"));
		cachedTransforms.Add("XP", CachedTransform.FindChild("Content/XP"));

		cachedTransforms.Add("Gems", cachedTransforms["Currency"].FindChild("Gems"));
		cachedTransforms.Add("Pearls", cachedTransforms["Currency"].FindChild("Pearls"));
		cachedTransforms.Add("SpeedUps", cachedTransforms["Currency"].FindChild("SpeedUps"));

		cachedTransforms.Add("ObjectHolder", cachedTransforms["Item"].FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));

		currencyLabel = cachedTransforms["Currency"].FindChild("Amount").GetComponent<UILabel>();
		xpLabel = cachedTransforms["XP"].FindChild("Amount").GetComponent<UILabel>();
		itemLabel = cachedTransforms["Item"].FindChild("Amount").GetComponent<UILabel>();

		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

		InitializeHeads(false);
	}

	#endregion

	#region Updating

	/// <summary>
	/// Shows only the part of the given reward kind.
	/// </summary>
	private void ShowPart(string id)
	{
		cachedTransforms["Currency"].gameObject.SetActive(id == "Currency");
		cachedTransforms["Item"].gameObject.SetActive(id == "Item");
		cachedTransforms["XP"].gameObject.SetActive(id == "XP");
	}

	public virtual void UpdateBadge(Currency.Types currencyType, int amount)
	{
		item = null;
		ShowPart("Currency");

		cachedTransforms["Gems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
		cachedTransforms["Pearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
		cachedTransforms["SpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);

		currencyLabel.text = amount.ToString();
	}

	public virtual void UpdateBadge(int xp)
	{
		item = null;
		ShowPart("XP");

		xpLabel.text = "+" + xp;
	}

	/// <summary>
	/// A rewarded item shows the amount given, for example "x3"; an item that is only shown as a
	/// prize to come shows its name instead.
	/// </summary>
	public virtual void UpdateBadge(Item _item, int _amount = 1, bool _rewarded = true)
	{
		item = _item;
		ShowPart("Item");

		item.CreateItemAppearence();
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer, false);
		UpdateHeads(item);

		itemLabel.text = _rewarded ? "x" + _amount : item.LocalizedDisplayName;
	}

	#endregion
}
