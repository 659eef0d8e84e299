using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the friends who play, each with a toggle, and asks every toggled one for a speed up;
/// the daily limit is checked before the popup opens.
/// </summary>
public class FacebookAskForSpeedUpsPopup : Popup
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

	public void Ask()
	{
		Manager<FacebookManager>.Instance.AskForSpeedUps(friends.FindAll(f => f.IsToggled));

		Close();
	}

	#endregion
}
