/// <summary>
/// Draws one selectable Facebook friend row in a scroll view, storing the user and whether the row
/// serves installed friends or invites. UpdateInformation shows the name and default picture, hides
/// the Installed marker in Installed mode, copies the user's IsToggled flag into the toggle and
/// enables the row, or disables it for a null user. UpdateToggle copies the toggle's value back
/// into the user and refreshes the check mark, plus the gift icons in Invite mode, without writing
/// to the toggle again. UpdatePicture loads the picture through FacebookManager with the invite or
/// field picture type.
/// </summary>
public class FacebookToggleUserField : ScrollViewObject<FacebookToggleUserField>
{
	#region Fields
	public enum UpdateTypes
	{
		Installed,
		Invite
	}
	
	private UpdateTypes updateType;
	
	private FBUser fbUser;
	
	private UILabel displayName;

	private UITexture profilePicture;
	
	private UIToggle toggleBox;
	#endregion

	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Check", CachedTransform.FindChild("ToggleBox/Check"));
		
		cachedTransforms.Add("GiftActive", CachedTransform.FindChild("GiftActive"));
		cachedTransforms.Add("GiftInactive", CachedTransform.FindChild("GiftInactive"));

		displayName = CachedTransform.FindChild("DisplayName").GetComponent<UILabel>();
		profilePicture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>();
		toggleBox = CachedTransform.FindChild("ToggleBox").GetComponent<UIToggle>();
	}
	#endregion
	

	#region Interface
    public void UpdateInformation(FBUser fbUser, UpdateTypes updateType = UpdateTypes.Installed)
    {
		this.fbUser = fbUser;
		this.updateType = updateType;
		
		if (fbUser != null)
		{
	        displayName.text = fbUser.DisplayName;
			
			if (updateType == UpdateTypes.Installed)
			{
				CachedTransform.FindChild("Installed").gameObject.SetActive(false);
			}
			
			UpdateToggleBox(true);
			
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
		Manager<FacebookManager>.Instance.StartCoroutine(fbUser.SetProfilePicture(profilePicture, (updateType == UpdateTypes.Invite ? FBUser.PictureTypes.Invite : FBUser.PictureTypes.UserField)));
	}
	

	public void UpdateToggle()
	{
		if (fbUser != null)
		{
			bool isToggled = toggleBox.value;
			
			fbUser.IsToggled = isToggled;
			
			UpdateToggleBox();
		}
	}
	
	
	public void UpdateToggleBox(bool _changeToggleBox = false)
	{
		if (fbUser != null)
		{
			cachedTransforms["Check"].gameObject.SetActive(fbUser.IsToggled);
			
			if (_changeToggleBox)
			{
				toggleBox.value = fbUser.IsToggled;
			}

			if (updateType == UpdateTypes.Invite)
			{
				CachedTransform.FindChild("GiftActive").gameObject.SetActive(fbUser.IsToggled);
				
				CachedTransform.FindChild("GiftInactive").gameObject.SetActive(!fbUser.IsToggled);
			}
		}
	}
	#endregion
}
