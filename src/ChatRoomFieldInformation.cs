/// <summary>
/// Is one state panel of a chat room row. InitializeBase finds the Title label and, if present, the
/// UserCount label. UpdateInformation writes the room's display name and formatted user count, when
/// that label exists, and then enables the panel.
/// </summary>
public class ChatRoomFieldInformation : UIObject
{
	private UILabel titleLabel;
	private UILabel userCountLabel;
	
	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		titleLabel = CachedTransform.FindChild("Title").GetComponent<UILabel>();
		
		if (CachedTransform.FindChild("UserCount") != null)
		{
			userCountLabel = CachedTransform.FindChild("UserCount").GetComponent<UILabel>();
		}
	}
	#endregion
	
	
	#region Updating
	public void UpdateInformation(ChatRoom chatRoom)
	{
		titleLabel.text = chatRoom.DisplayName;
		
		if (userCountLabel != null)
		{
			userCountLabel.text = chatRoom.NumberOfUsersFormatted;
		}
		
		Enable();
	}
	#endregion
}
