/*
 * Button floater that shows an item in one of two layouts: the Owned child, or the Purchase child
 * with a gem or pearl price when the item is quick-purchasable. Each layout has its own bounds and
 * side arrows, built in InitializeBounds and InitializeSides. The bounds, position and direction
 * overrides pick the set that matches the current item. UpdateItem switches layout and mesh, and
 * Interact charges the price before passing to the base button action.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticButtonFloater : ButtonFloater {
	private UILabel gemPriceLabel;
	private UILabel pearlPriceLabel;

	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;

	private Item item;
	public Item Item {
		get {
			return item;
		}
	}

	private Currency.Types currencyType;
	private int amount;

	private Bounds purchaseBounds;
	private Vector3 purchaseBoundsScale;
	private Dictionary<TargetDirections, FloaterSide> purchaseFloaterSides;

	private Vector3 baseObjectPosition = Vector3.zero;
	private Vector3 offsetObjectPosition = new Vector3(0, 25, 0);

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition) {
		base.Initialize(_id, _type, _entity, _worldPosition);
		// Dictionary.Add throws on a key already present, so these entries are made once per
		// instance.
		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));

		cachedTransforms.Add("Owned", CachedTransform.FindChild("Owned"));
		cachedTransforms.Add("Purchase", CachedTransform.FindChild("Purchase"));
		cachedTransforms.Add("GemPrice", cachedTransforms["Purchase"].FindChild("GemPrice"));
		cachedTransforms.Add("PearlPrice", cachedTransforms["Purchase"].FindChild("PearlPrice"));

		gemPriceLabel = cachedTransforms["GemPrice"].FindChild("Price").GetComponent<UILabel>();
		pearlPriceLabel = cachedTransforms["PearlPrice"].FindChild("Price").GetComponent<UILabel>();

		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

		baseObjectPosition = cachedTransforms["ObjectHolder"].localPosition;
	}

	public override void InitializeBounds() {
		bounds = CreateBounds(ref originalBoundsScale, "Owned");
		purchaseBounds = CreateBounds(ref purchaseBoundsScale, "Purchase");
	}
	
	public override void InitializeSides() {
		floaterSides = CreateSides("Owned");
		purchaseFloaterSides = CreateSides("Purchase");
	}
	
	public override void Disable() {
		base.Disable();

		UpdateItem(null);
	}

	public void UpdateItem(Item _item) {
		// Reassigning the same item does nothing. Passing null, as Disable does, shows the Owned
		// layout and clears the mesh.
		if(item != _item) {
			item = _item;

			bool isQuickPurchasable = item != null && item.IsQuickPurchasable;

			cachedTransforms["Owned"].gameObject.SetActive(!isQuickPurchasable);
			cachedTransforms["Purchase"].gameObject.SetActive(isQuickPurchasable);

			// The purchase layout raises the shown object by 25 units in local y.
			cachedTransforms["ObjectHolder"].localPosition = baseObjectPosition + (isQuickPurchasable ? offsetObjectPosition : Vector3.zero);

			if(item != null) {
				cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);

				item.UpdateMesh(cachedMeshFilter);
				item.UpdateMaterials(cachedRenderer, false);

				if(item.IsQuickPurchasable) {
					UpdateCurrency();
				}
			} else {
				cachedTransforms["Object"].ResetLocal();

				cachedMeshFilter.sharedMesh = null;
			}
		}
	}

	private void UpdateCurrency() {
		// A positive gem price wins; otherwise the pearl price is shown, even when it is zero.
		currencyType = (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0) ? Currency.Types.Gems : Currency.Types.Pearls;
		amount = currencyType == Currency.Types.Gems ? item.CurrentStage.StoreData.ProcessedCatalogueGemPrice : item.CurrentStage.StoreData.ProcessedCataloguePearlPrice;
		
		cachedTransforms["GemPrice"].gameObject.SetActive(currencyType == Currency.Types.Gems);
		cachedTransforms["PearlPrice"].gameObject.SetActive(currencyType == Currency.Types.Pearls);

		// Showing a price enables the floater if it was disabled.
		if(!Enabled) {
			Enable();
		}

		switch(currencyType) {
			case Currency.Types.Gems:
				gemPriceLabel.text = amount.ToString();
				cachedTransforms["GemPrice"].GetComponent<CenterContent>().Center();
				break;
			case Currency.Types.Pearls:
				pearlPriceLabel.text = amount.ToString();
				cachedTransforms["PearlPrice"].GetComponent<CenterContent>().Center();
				break;
		}
	}

	public override Bounds GetBounds(Vector3 position = default(Vector3)) {
		UpdateScale(position);

		// Both bounds are updated on every call, so a later layout switch finds them current. A
		// zero position means the floater's own local position is used.
		bounds.center = (position != Vector3.zero) ? position : CachedTransform.localPosition;
		bounds.size = originalBoundsScale * CachedTransform.localScale.x;
		
		purchaseBounds.center = (position != Vector3.zero) ? position : CachedTransform.localPosition;
		purchaseBounds.size = purchaseBoundsScale * CachedTransform.localScale.x;

		return item != null && item.IsQuickPurchasable ? purchaseBounds : bounds;
	}

	public override Vector3 GetPosition() {
		// Only the Down anchor is scaled by the entity's FloaterOffset; every anchor is scaled by
		// the floater's x scale.
		return (item != null && item.IsQuickPurchasable ? purchaseFloaterSides[targetDirection].PositionOffset : floaterSides[targetDirection].PositionOffset) * ((targetDirection == TargetDirections.Down) ? entity.FloaterOffset : 1) * CachedTransform.localScale.x;
	}

	public override Vector3 GetPosition(TargetDirections direction) {
		return (item != null && item.IsQuickPurchasable ? purchaseFloaterSides[direction].PositionOffset : floaterSides[direction].PositionOffset) * ((direction == TargetDirections.Down) ? entity.FloaterOffset : 1) * CachedTransform.localScale.x;
	}

	public override void UpdateDirection() {
		// Arrows are switched in both side sets, so the right arrow is already showing when
		// UpdateItem swaps layout.
		if(targetDirection != currentDirection) {
			floaterSides[currentDirection].Disable();
			purchaseFloaterSides[currentDirection].Disable();

			currentDirection = targetDirection;

			floaterSides[currentDirection].Enable();
			purchaseFloaterSides[currentDirection].Enable();
		}
	}

	public override void Interact() {
		bool isPurchasable = item.IsQuickPurchasable;
		// Non-purchasable items skip payment. For a purchase, the quest and daily challenge
		// objectives update and the base action runs only when HandleTransaction succeeds.
		bool handledTransaction = !isPurchasable || Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(currencyType, amount, false);

		if(handledTransaction) {
			if(isPurchasable) {	
				Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Purchase, Objective.UpdateTypes.Add, item);
				Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Purchase, DailyChallengeObjective.UpdateTypes.Add, 1, item);
			}

			base.Interact();
		}
	}
}
