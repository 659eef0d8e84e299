/*
 * Buttons that summarise a list of Facebook users and open the matching popup when pressed. The
 * base class hides itself at initialisation. Its UpdateInformation loads the first user's picture,
 * writes the user count into the label, and enables the button only when the list has entries.
 * Subclasses override HandleRequest to prepare and open their own popup. The received variant also
 * counts pending refund requests, and the invite variant shows a free-gift label instead of users.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookInviteFriendsObjectButton : FacebookObjectButton
{
	#region Methods
	
	public void UpdateInformation()
	{
		// The localisation key is "FREE_" followed by the upper-cased name of the invite gifts'
		// RandomType.
		localizedObject.UpdateLabel(string.Format("FREE_{0}", Manager<FacebookManager>.Instance.InviteGifts.RandomType.ToString().ToUpper()));
		Enable();
	}

	public override void HandleRequest()
	{
		((FacebookInviteFriendsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion
}

public class FacebookObjectButton : UIObject
{
	#region Variable(s)

	protected List<FBUser> fbUsers;
	protected LocalizedObject localizedObject;
	
	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		localizedObject = CachedTransform.FindChild("Bar/Text").GetComponent<LocalizedObject>();

		// Starts hidden. UpdateInformation is what enables it.
		Hide();
	}

	#endregion

	#region Methods

	public virtual void UpdateInformation(List<FBUser> _fbUsers)
	{
		fbUsers = _fbUsers;

		if(fbUsers.IsFilled())
		{
			// The picture coroutine runs on FacebookManager, so its lifetime is tied to that
			// object rather than to this button.
			Manager<FacebookManager>.Instance.StartCoroutine(fbUsers.First().SetProfilePicture(CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>(), FBUser.PictureTypes.ObjectButton));
			// The count is passed as an argument, so the label shows the number of users.
			localizedObject.UpdateLabel(string.Empty, _fbUsers.Count);
			Enable();
		}
		else
		{
			Disable();
		}
	}

	public virtual void HandleRequest()
	{
	}

	#endregion
}

public class FacebookReceivedObjectButton : FacebookObjectButton
{
	#region Variable(s)
	
	private Texture baseTexture;
	
	#endregion
	
	#region Initialization
	
	public override void InitializeBase()
	{
		base.InitializeBase();

		// The prefab's default picture is captured here so it can be restored when no users
		// remain.
		baseTexture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>().mainTexture;
	}
	
	#endregion
	
	#region Methods
	
	public override void UpdateInformation(List<FBUser> _fbUsers)
	{
		if(_fbUsers.IsEmpty())
		{
			// Restored before the base call, because the base only replaces the picture when users
			// exist.
			CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>().mainTexture = baseTexture;
		}

		base.UpdateInformation(_fbUsers);
		
		if(Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.IsFilled())
		{
			// The count adds users and pending refunds. For example, 2 users and 3 pending give 5,
			// and an empty user list with 3 pending gives 3. Enable overrides the base Disable in
			// that case.
			localizedObject.UpdateLabel(string.Empty, (fbUsers.IsFilled() ? fbUsers.Count : 0) + Manager<FacebookManager>.Instance.RefundsUser.PendingRequests.Count);
			Enable();
		}
	}
	
	public override void HandleRequest()
	{
		bool success = ((FacebookReceivedObjectsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookReceivedObjectsPopup")).UpdateRewards(fbUsers);
		
		// The popup opens only when UpdateRewards reports success for the current users.
		if(success)
		{
			Manager<MenuManager>.Instance.Set<Popup>("FacebookReceivedObjectsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}
	
	#endregion
}

public class FacebookSendObjectButton : FacebookObjectButton
{
	#region Methods

	public override void HandleRequest()
	{
		((FacebookSendSpeedUpsPopup)Manager<MenuManager>.Instance.Get<Popup>("FacebookSendSpeedUpsPopup")).UpdateUserFields(fbUsers, false, true);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookSendSpeedUpsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion
}
