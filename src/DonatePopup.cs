using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Donating collectables to the museum through its keeper: the inventory's collectables this
/// keeper accepts can be moved to the selection and donated. After the popup closes the keeper
/// says a last word (the cousin proposition), and that dialog ends the talk.
/// </summary>
public class DonatePopup : CollectionPopup
{
	#region Enumerations

	public enum DonateStates
	{
		Donating,
		CousinProposition
	}

	#endregion

	#region Variables

	private NPC.NPCType npcType;
	private DonateStates donateState = DonateStates.Donating;

	#endregion

	#region Properties

	public DonateStates DonateState
	{
		get
		{
			return donateState;
		}
		set
		{
			donateState = value;
		}
	}

	/// <summary>
	/// The keeper the donation goes through; a new keeper starts a new donation.
	/// </summary>
	public NPC.NPCType NPCType
	{
		set
		{
			npcType = value;
			donateState = DonateStates.Donating;
		}
	}

	#endregion

	#region Initialization

	protected override void Initialize()
	{
		badgeCount = 15;
		base.Initialize();
	}

	#endregion

	#region Visibility

	/// <summary>
	/// Items the keeper does not accept show inactive.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		collection = Manager<GameManager>.Instance.ItemSystem.Inventory;
		collection.Changed = true;
		UpdateCollection(i => !i.Data.IsDonatable(npcType), 0, true);
	}

	/// <summary>
	/// Back to the keeper's dialog, which ends the talk this time.
	/// </summary>
	public override void Close()
	{
		donateState = DonateStates.CousinProposition;

		base.Close();

		if (Manager<MenuManager>.Instance.Menus.Current is DialogMenu)
		{
			DialogMenu dialogMenu = (DialogMenu)Manager<MenuManager>.Instance.Menus.Current;
			dialogMenu.Dialog.SetDialog(Dialog.DialogTypes.Donate);
			dialogMenu.UpdateDialog(dialogMenu.Dialog.CurrentLine);
		}
	}

	#endregion

	#region Donating

	/// <summary>
	/// Every selected collectable goes to the museum and leaves the inventory.
	/// </summary>
	public void Donate()
	{
		List<ItemBadge> selected = itemSelectionBadges.FindAll(b => b.Occupied);

		if (selected.IsEmpty())
		{
			return;
		}

		collection.Changed = true;

		foreach (ItemBadge badge in selected)
		{
			Item item = badge.Item;

			// The last donation of a kind completes its collection, whose display then swaps.
			CollectableData museumCollection = Manager<GameManager>.Instance.MuseumSystem.Collectables[item.CurrentStage.CollectableData.CollectableType];
			museumCollection.Collectables[item.ID].Donate();
			museumCollection.UpdateCompletion();
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Donate, Objective.UpdateTypes.Add, item);
			Manager<DailyChallengeManager>.Instance.UpdateObjectives(DailyChallengeObjective.ObjectiveTypes.Donate, DailyChallengeObjective.UpdateTypes.Add, 1, item);

			badge.Clear();
			collection.RemoveObject(item, 1, true);
		}

		UpdateCollection(i => !i.Data.IsDonatable(npcType), 0, true);

		HandleData.SaveGame();
	}

	#endregion
}
