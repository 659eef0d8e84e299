using UnityEngine;

/// <summary>
/// Floater the player taps: an action on its entity, the equipped tool, the suggested tool or
/// dropping the selected inventory item, by its button type. It can carry a pearl price (child
/// "Pearls" with the label "Pearls/Amount") that is paid before the interaction runs.
/// </summary>
public class ButtonFloater : MovableButtonFloater
{
	/// <summary>
	/// Also the order of the buttons on one entity, which FloaterData sorts by this value.
	/// </summary>
	public enum ButtonFloaterTypes
	{
		Action,
		Equipment,
		SuggestedEquipment,
		Drop,
		None
	}

	#region Variables

	private ButtonFloaterTypes buttonFloaterType = ButtonFloaterTypes.Action;

	private int pearls = 0;
	private UILabel pearlsLabel;

	private bool dragged = false;

	#endregion

	#region Properties

	public ButtonFloaterTypes ButtonFloaterType
	{
		get { return buttonFloaterType; }
		set { buttonFloaterType = value; }
	}

	#endregion

	#region FloaterObject

	public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize(_id, _type, _entity, _worldPosition);

		// Only buttons that can ask for pearls have the price child.
		Transform pearlsTransform = CachedTransform.FindChild("Pearls");
		if (pearlsTransform != null)
		{
			cachedTransforms.Add("Pearls", pearlsTransform);
			pearlsLabel = pearlsTransform.FindChild("Amount").GetComponent<UILabel>();
			pearlsTransform.gameObject.SetActive(false);
		}
	}

	#endregion

	#region ButtonFloater

	/// <summary>
	/// Pays the pearl price first, if any: without enough pearls nothing happens.
	/// </summary>
	public virtual void Interact()
	{
		Player player = Manager<GameManager>.Instance.Player;

		if (pearls > 0)
		{
			if (!Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Pearls, pearls, false))
			{
				return;
			}

			RemovePearls();

			// Paid pearls stand in for the rewarded video of the last chance: the catch is marked
			// won, so the equipment use below reels it in.
			if (player.IsFishing)
			{
				Manager<GameManager>.Instance.FishSystem.CaughtFishWithAd = true;
			}
		}

		switch (buttonFloaterType)
		{
			case ButtonFloaterTypes.Action:
				if (entity != null && entity.Interactable)
				{
					entity.Interact(player.gameObject);
				}
				break;

			case ButtonFloaterTypes.Equipment:
				player.UseEquipment();
				break;

			case ButtonFloaterTypes.SuggestedEquipment:
				// As the suggestion key does: some tools are used at once, the others only equipped.
				Item suggestedItem = Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
				if (suggestedItem != null)
				{
					if (suggestedItem.CurrentStage.EquipmentData.UseIfSuggested)
					{
						Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(suggestedItem));
					}
					else
					{
						Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(Manager<MenuManager>.Instance.QuickEquipment.FindButton(suggestedItem.CurrentStage.EquipmentData.Action));
					}
				}
				break;

			case ButtonFloaterTypes.Drop:
				// The selected inventory item is used where this button points, as the quick
				// inventory's filter says: dropped, planted or buried.
				Manager<MenuManager>.Instance.QuickInventory.UseSelection();
				break;
		}
	}

	public virtual void UpdatePearls(int amount)
	{
		pearls = amount;

		if (pearlsLabel != null)
		{
			pearlsLabel.text = amount.ToString();
			cachedTransforms["Pearls"].gameObject.SetActive(true);
		}
	}

	public virtual void RemovePearls()
	{
		pearls = 0;

		if (pearlsLabel != null)
		{
			cachedTransforms["Pearls"].gameObject.SetActive(false);
		}
	}

	#endregion

	#region Event Handling

	/// <summary>
	/// NGUI press: a press starts a drag on a draggable button, the release ends it.
	/// </summary>
	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			dragged = false;
			StartDragMovement();
		}
		else
		{
			// A release after the button was really moved is a drop, not a tap.
			dragged = IsMoving;
			StopDragMovement();
		}
	}

	/// <summary>
	/// NGUI tap, sent after the release.
	/// </summary>
	private void OnClick()
	{
		if (!dragged)
		{
			Interact();
		}

		dragged = false;
	}

	#endregion
}
