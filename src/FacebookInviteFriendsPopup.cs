using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the player's friends who do not play yet, each with a toggle, and invites the toggled
/// ones with the invite gift as a reward. Friends invited already are left out.
/// </summary>
public class FacebookInviteFriendsPopup : Popup
{
	#region Inspector Variables

	[SerializeField]
	private GameObject userFieldPrefab;

	#endregion

	#region Variables

	private List<FacebookToggleUserField> userFields = new List<FacebookToggleUserField>();
	private List<FBUser> friends = new List<FBUser>();
	private bool startOfGame;

	private LocalizedObject giftLocalizedObject;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Friends", cachedTransforms["PopupPanel"].FindChild("Content/ScrollView/Friends"));

		giftLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/Gift").GetComponent<LocalizedObject>();
	}

	#endregion

	#region Friends

	/// <summary>
	/// Sets the popup up before it opens; at the start of the game every friend starts toggled.
	/// </summary>
	public void UpdateInviteInformation(bool startOfGame)
	{
		this.startOfGame = startOfGame;

		giftLocalizedObject.UpdateLabel(string.Format("FREE_{0}", Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString().ToUpper()));

		UpdateFriends();
		Manager<AnalyticsManager>.Instance.SeesInviteFriends(Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString());
	}

	/// <summary>
	/// Lists the friends not playing and not invited yet.
	/// </summary>
	public void UpdateFriends()
	{
		friends = Manager<FacebookManager>.Instance.GetFriends(FacebookManager.FindFriendsType.NotInstalled).FindAll(f => !Manager<FacebookManager>.Instance.Invites.ContainsKey(f.ProfileID));
		friends.HandleAction(f => f.IsToggled = startOfGame);

		InitializeObjects(userFields, friends.Count, userFieldPrefab, cachedTransforms["Friends"]);

		for (int i = 0; i < userFields.Count; i++)
		{
			userFields[i].UpdateInformation(i < friends.Count ? friends[i] : null, FacebookToggleUserField.UpdateTypes.Invite);

			if (i < friends.Count)
			{
				userFields[i].UpdatePicture();
			}
		}

		cachedTransforms["Friends"].GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Invites the toggled friends. Without Facebook the player is asked to log in first, and the
	/// friends are listed once logged in.
	/// </summary>
	public void Invite()
	{
		if (!Manager<FacebookManager>.Instance.IsLoggedIn)
		{
			Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.Read, UpdateFriends);
			return;
		}

		List<FBUser> selectedFriends = friends.FindAll(f => f.IsToggled);

		if (selectedFriends.IsFilled())
		{
			Manager<FacebookManager>.Instance.HandleInviteFriendsRequest(selectedFriends);
		}

		Close();
	}

	#endregion
}
