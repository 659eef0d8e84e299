using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists friends, each with a toggle, and sends a speed up to every toggled one; opened from the
/// button of the friends who asked for one.
/// </summary>
public class FacebookSendSpeedUpsPopup : Popup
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
	/// Shows the friends, toggled or not; installed lists them as players (no invite gift shown).
	/// </summary>
	public void UpdateUserFields(List<FBUser> fbUsers, bool toggled, bool installed)
	{
		friends = fbUsers != null ? new List<FBUser>(fbUsers) : new List<FBUser>();
		friends.HandleAction(f => f.IsToggled = toggled);

		InitializeObjects(userFields, friends.Count, userFieldPrefab, cachedTransforms["Friends"]);

		for (int i = 0; i < userFields.Count; i++)
		{
			userFields[i].UpdateInformation(i < friends.Count ? friends[i] : null, installed ? FacebookToggleUserField.UpdateTypes.Installed : FacebookToggleUserField.UpdateTypes.Invite);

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

		if (selectedFriends.IsFilled())
		{
			Manager<FacebookManager>.Instance.HandleSendSpeedUpsRequest(selectedFriends);
		}

		Close();
	}

	#endregion
}
