using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start of the game gift: lists the friends who play, each with a toggle, and sends the
/// day's gift to every toggled one. The gift counts as sent even when none is toggled.
/// </summary>
public class FacebookSendGiftsPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject userFieldPrefab;

	#endregion

	#region Variables

	private List<FacebookToggleUserField> userFields = new List<FacebookToggleUserField>();
	private List<FBUser> friends = new List<FBUser>();

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Friends", cachedTransforms["PopupPanel"].FindChild("Content/ScrollView/Friends"));
	}

	#endregion

	#region Friends

	/// <summary>
	/// Lists the friends who play, all toggled.
	/// </summary>
	public void UpdateInformation()
	{
		friends = Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.Installed);
		friends.HandleAction(f => f.IsToggled = true);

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

	public void Send()
	{
		List<FBUser> selectedFriends = friends.FindAll(f => f.IsToggled);
		FBGift gift = Manager<FacebookManager>.Instance.SendGifts;

		Manager<FacebookManager>.Instance.HandleStartOfGameRequest(selectedFriends);
		Manager<AnalyticsManager>.Instance.ShareSendGifts(gift.RandomType.ToString(), selectedFriends.Count, gift.TargetId);

		Close();
	}

	#endregion
}
