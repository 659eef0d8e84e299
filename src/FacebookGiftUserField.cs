/// <summary>
/// Draws one Facebook friend row for sending gifts. UpdateInformation shows the name, the Installed
/// marker and the default picture and enables the row, or disables the row for a null user.
/// UpdatePicture runs the user's picture loader as a coroutine on FacebookManager. HandleRequest
/// passes this row's user to the current popup, which must be the send-gift popup.
/// </summary>
public class FacebookGiftUserField : ScrollViewObject<FacebookGiftUserField>
{
	#region Fields
	private FBUser fbUser;
	
    private UILabel displayName;

    private UITexture profilePicture;
	#endregion
	
	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
        displayName = CachedTransform.FindChild("DisplayName").GetComponent<UILabel>();
        profilePicture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>();
	}
	#endregion

	
    public void UpdateInformation(FBUser _fbUser)
    {
		fbUser = _fbUser;
		
		if (fbUser != null)
		{
	        displayName.text = fbUser.DisplayName;
			
			CachedTransform.FindChild("Installed").gameObject.SetActive(fbUser.Installed);
			
			profilePicture.mainTexture = Manager<FacebookManager>.Instance.DefaultProfilePicture;
			Enable();
		}
		else
		{
			Disable();
		}
    }
	
    
	public void UpdatePicture()
	{
		Manager<FacebookManager>.Instance.StartCoroutine(fbUser.SetProfilePicture(profilePicture, FBUser.PictureTypes.UserField));
	}
	
	
	public void HandleRequest()
	{
		((FacebookSendGiftPopup)Manager<MenuManager>.Instance.Popups.Current).HandleRequest(new []{ fbUser });
	}
}
