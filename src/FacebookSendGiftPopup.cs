using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends one item as a gift to a friend who plays: the item is shown with the friends, and the
/// friend tapped gets the request. Once the request went out, RemoveItem takes the gift from the
/// player: its price for a store item, the item itself from the inventory.
/// </summary>
public class FacebookSendGiftPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject userFieldPrefab;

	#endregion

	#region Variables

	private Item item;
	private GiftButton.Sources source;

	private List<FacebookGiftUserField> userFields = new List<FacebookGiftUserField>();

	private UILabel itemLabel;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Friends", cachedTransforms["PopupPanel"].FindChild("Content/ScrollView/Friends"));

		itemLabel = cachedTransforms["PopupPanel"].FindChild("Content/Item/Title").GetComponent<UILabel>();
	}

	#endregion

	#region Gift

	public void UpdateInformation(Item item, GiftButton.Sources source)
	{
		this.item = item;
		this.source = source;

		itemLabel.text = item.LocalizedDisplayName;

		List<FBUser> friends = Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.Installed);

		InitializeObjects(userFields, friends.Count, userFieldPrefab, cachedTransforms["Friends"]);

		for (int i = 0; i < userFields.Count; i++)
		{
			userFields[i].UpdateInformation(i < friends.Count ? friends[i] : null);

			if (i < friends.Count)
			{
				userFields[i].UpdatePicture();
			}
		}

		cachedTransforms["Friends"].GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// A friend was tapped: the gift request goes out to them.
	/// </summary>
	public void HandleRequest(FBUser[] fbUsers)
	{
		Manager<FacebookManager>.Instance.HandleSendItemRequest(new List<FBUser>(fbUsers), item.ID);
	}

	/// <summary>
	/// The gift was sent: a store gift is paid in the currency chosen, an inventory gift leaves
	/// the inventory.
	/// </summary>
	public void RemoveItem()
	{
		if (item == null)
		{
			return;
		}

		switch (source)
		{
		case GiftButton.Sources.Store:
			int amount = item.SelectedCurrency == Currency.Types.Gems ? item.CurrentStage.StoreData.ProcessedCatalogueGemPrice : item.CurrentStage.StoreData.ProcessedStorePearlPrice;
			Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(item.SelectedCurrency, amount);
			break;

		case GiftButton.Sources.Inventory:
			item.Data.Collection.RemoveObject(item, 1, true);
			break;
		}

		item = null;
		HandleData.SaveGame();
	}

	#endregion
}
