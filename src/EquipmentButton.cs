/*
 * Drives the in-game equipment button. It shows the equipped item's mesh and materials, a stamina
 * readout, and a refill button that pays with pearls or gems, or offers a rewarded video when one
 * is available. InitializeBase must run before any other method, because the others read the
 * cachedTransforms entries and labels it registers. UpdateStamina stores hasRewardedVideo, and
 * Refill later reads it to choose between a currency purchase and an ad. The EquipItem coroutine
 * swaps the player's equipment, waits until the player is active again, then aims and uses the
 * item, raising Updating while it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentButton : UIObject
{
	#region Variable(s)

	private Renderer cachedRenderer;
	private MeshFilter cachedMeshFilter;
	private UILabel staminaLabel;
	private UILabel refillCostLabel;
	private Item item;
	private QuickEquipment quickEquipment;
	private bool updating;
	/// <summary>
	/// Written only by UpdateStamina when the refill button is shown. Refill reads it, so the
	/// refill path follows the last stamina update rather than the current ad state.
	/// </summary>
	private bool hasRewardedVideo;

	#endregion

	#region Editor 

	/// <summary>
	/// Local Y of ObjectHolder. It is 35 for an item whose stage has stamina and 15 otherwise, for
	/// example when no item is equipped.
	/// </summary>
	[SerializeField]
	private float staminaOffset = 35f, nonStaminaOffset = 15f;

	#endregion

	#region Properties

	public Item Item { get { return item; } }
	public QuickEquipment QuickEquipment { get { return quickEquipment; } }
	/// <summary>
	/// True from the start of EquipItem until the coroutine reaches its end.
	/// </summary>
	public bool Updating { get { return updating; } }

	#endregion

	#region Initialization 

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Equipment", CachedTransform.FindChild("Equipment"));
		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Equipment/ObjectHolder"));
		// Found under the ObjectHolder entry, so ObjectHolder must be registered first.
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
		cachedTransforms.Add("RefillButton", CachedTransform.FindChild("RefillButton"));
		cachedTransforms.Add("QuickEquipmentPanel", CachedTransform.FindChild("QuickEquipment/QuickEquipmentPanel"));

		cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
		staminaLabel = CachedTransform.FindChild("Equipment/Stamina").GetComponent<UILabel>();
		quickEquipment = CachedTransform.FindChild("QuickEquipment").GetComponent<QuickEquipment>();
		// Only one amount label is kept: the Pearls path when the build profile has pearls active,
		// the Gems path otherwise. The next two lines show only the matching purchase branch.
		refillCostLabel = cachedTransforms["RefillButton"].FindChild(BuildProfile.Instance.PearlsActive ? "Purchase/Pearls/Amount" : "Purchase/Gems/Amount").GetComponent<UILabel>();

		cachedTransforms["RefillButton"].FindChild("Purchase/Pearls").gameObject.SetActive(BuildProfile.Instance.PearlsActive);
		cachedTransforms["RefillButton"].FindChild("Purchase/Gems").gameObject.SetActive(!BuildProfile.Instance.PearlsActive);

		// The child QuickEquipment is initialised here, after it has been looked up.
		quickEquipment.InitializeBase();
	}

	#endregion

	#region Methods

	public void UpdateEquipment(Item _item)
	{
		// A tutorial veto returns before any state changes, so the item, the mesh and the holder
		// height stay as they were.
		if(!Manager<TutorialManager>.Instance.CanUseItemForThisPart(_item))
		{
			return;
		}

		// Mesh, materials and stamina are rebuilt only when the item changes. The holder height
		// below is recomputed on every call.
		if(item != _item)
		{
			item = _item;

			if(item != null)
			{
				cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
				item.UpdateMesh(cachedMeshFilter);
				item.UpdateMaterials(cachedRenderer);
			}
			else
			{
				cachedTransforms["Object"].ResetLocal();
				// Clearing the shared mesh hides the object. The renderer's materials are left as
				// they were.
				cachedMeshFilter.sharedMesh = null;
			}
			
			UpdateStamina(item);
		}

		// Keeps X and Z and sets only Y. For example, an item with stamina gives Y = staminaOffset
		// (35), while a null item gives nonStaminaOffset (15).
		cachedTransforms["ObjectHolder"].localPosition = new Vector3(cachedTransforms["ObjectHolder"].localPosition.x, _item != null && _item.CurrentStage.EquipmentData.HasStamina ? staminaOffset : nonStaminaOffset, cachedTransforms["ObjectHolder"].localPosition.z);
	}

	public void UpdateStamina(Item _item)
	{
		if(_item != null)
		{
			if(_item.CurrentStage.EquipmentData.Equiped)
			{
				staminaLabel.text = _item.CurrentStage.EquipmentData.HasStamina ? Manager<DataManager>.Instance.PlayerData.Stamina.Ratio : string.Empty;

				// The refill button shows only for an equipped stamina item at stamina 1 or lower.
				// For example, stamina 1 shows it and stamina 2 hides it.
				bool show = _item.CurrentStage.EquipmentData.HasStamina ? Manager<DataManager>.Instance.PlayerData.Stamina.Stamina <= 1 : false;

				cachedTransforms["RefillButton"].gameObject.SetActive(show);

				if(show)
				{
					// The ShowHelperAd flag on the item's equipment data lets the helper ad be
					// offered once per low-stamina episode. The flag is cleared again below when
					// stamina rises, and in HandleRefill.
					if (!_item.CurrentStage.EquipmentData.ShowHelperAd)
					{
						_item.CurrentStage.EquipmentData.ShowHelperAd = true;
						ShowHelperAd();
					}

					// Cached for Refill, and used to show either the Purchase group or the Ad
					// group, never both.
					hasRewardedVideo = Manager<AdvertisementManager>.Instance.HasRewardedVideo();

					cachedTransforms["RefillButton"].FindChild("Purchase").gameObject.SetActive(!hasRewardedVideo);
					cachedTransforms["RefillButton"].FindChild("Ad").gameObject.SetActive(hasRewardedVideo);
					// The cost is written to whichever currency label InitializeBase picked.
					refillCostLabel.text = _item.CurrentStage.EquipmentData.HasStamina ? Manager<DataManager>.Instance.PlayerData.Stamina.RefillCost.ToString() : string.Empty;
				}
				else
				{
					_item.CurrentStage.EquipmentData.ShowHelperAd = false;
				}
			}
			else
			{
				// For an item that is not equipped, the refill button's visibility is left
				// untouched. Stamina is passed on to the quick menu only while it is open.
				staminaLabel.text = string.Empty;

				if(quickEquipment.Open)
				{
					quickEquipment.UpdateStamina(_item);
				}
			}
		}
		else
		{
			staminaLabel.text = string.Empty;
			cachedTransforms["RefillButton"].gameObject.SetActive(false);
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		// Re-reads stamina for the current item, so the label and refill button follow stamina
		// changes without the item changing.
		UpdateStamina(item);
	}

	public void UseEquipment()
	{
		if(IsTouchOrMouseInteractionAllowed())
		{
			// Area indicators are cleared before the player uses the equipment.
			Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
			Manager<GameManager>.Instance.Player.UseEquipment();
		}
	}

	/// <summary>
	/// The parameter hides the item field, so this coroutine does not change the displayed item. If
	/// something is already equipped, the new item is queued in ItemToEquip and the current one is
	/// unequipped. Otherwise the new item is equipped directly.
	/// </summary>
	public System.Collections.IEnumerator EquipItem(Item item)
	{
		updating = true;

		if(quickEquipment.Open)
		{
			quickEquipment.ToggleQuickMenu();
		}

		if(Manager<GameManager>.Instance.Player.EquipedItem != null)
		{
			Manager<GameManager>.Instance.Player.ItemToEquip = item;
			Manager<GameManager>.Instance.Player.EquipedItem.Unequip();
		}
		else
		{
			item.Equip();
		}

		// Polls about once per frame, since each wait lasts one frame's deltaTime. It keeps
		// polling until the player is no longer inactive.
		while(Manager<GameManager>.Instance.Player.IsInactive)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}

		// Aims at the player's EquipedItem as it stands after the wait, not at the argument.
		Manager<GameManager>.Instance.Player.CharacterActions.SetTargetGridPosition(Manager<GameManager>.Instance.Player.EquipedItem);

		UseEquipment();

		updating = false;

		yield break;
	}

	public void Refill()
	{
		if(!hasRewardedVideo)
		{
			// The refill happens only if HandleTransaction returns true for the RefillCost in the
			// build's active currency.
			if(Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems, Manager<DataManager>.Instance.PlayerData.Stamina.RefillCost))
			{
				HandleRefill(false);
			}
		}
		else if(Manager<AdvertisementManager>.Instance.HasRewardedVideo())
		{
            if (Application.isEditor)
            {
                HandleRefill();
            }
            else
            {
                ShowNeutralAd();
            }
		}
	}

	#region Ads

	void ShowNeutralAd()
	{
        // The completion callback calls HandleRefill with isAd left at its default of true.
        Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, () => HandleRefill(), AdvertisementRewardType.Neutral, null, new object[] { "Stamina refill", "Watch an offer and get a stamina refill!" });
	}

	void ShowHelperAd()
	{
		// The helper ad is shown only when the HandleAutomaticAds option is on. Otherwise the call
		// does nothing.
		if (!Manager<DataManager>.Instance.Options.HandleAutomaticAds)
			return;

		Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, () => HandleRefill(), AdvertisementRewardType.Helper, null, new object[] { "Need help?", "Watch this message and get", "Stamina refill", "Get help now!" });
	}

	void HandleRefill(bool isAd = true)
	{
		// isAd is false only on the currency purchase path.
		Manager<DataManager>.Instance.PlayerData.Stamina.Fill(isAd);
		Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.ShowHelperAd = false;
		// Refreshes the EquipmentButton held by the in-game menu for the player's current item,
		// then hides this button's refill control and saves the game.
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateStamina(Manager<GameManager>.Instance.Player.EquipedItem);
		cachedTransforms["RefillButton"].gameObject.SetActive(false);
		HandleData.SaveGame();
	}
	#endregion

	#endregion
}
