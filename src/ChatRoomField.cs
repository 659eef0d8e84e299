/*
 * Shows one chat room as a scroll-view row. The three state panels are kept in content, and
 * UpdateInformation enables only the panel matching the room's state, then sets the join button
 * and the new-message badge. The room passed in is kept so that Refresh, Join and Leave act on it
 * later. UpdateInformation must therefore come first; until then Refresh does nothing.
 */
using System.Collections.Generic;

public class ChatRoomField : ScrollViewObject<ChatRoomField>
{
	private Dictionary<string, ChatRoomFieldInformation> content = new Dictionary<string, ChatRoomFieldInformation>();
	private ChatRoom chatRoom;
	
	private UILabel messageCountLabel;
	
	private Button joinButton;
	
	
	public Dictionary<string, ChatRoomFieldInformation> Content { get { return content; } }
	
	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("MessageCount", CachedTransform.FindChild("MessageCount"));
		
		// Keys must match both the child object names and the room state names that
		// UpdateInformation turns into keys.
		AddContent("Available");
		AddContent("Full");
		AddContent("Joined");
		
		joinButton = CachedTransform.FindChild("JoinButton").GetComponent<Button>();
		
		messageCountLabel = cachedTransforms["MessageCount"].FindChild("Label").GetComponent<UILabel>();
	}
	
	
	private void AddContent(string id)
	{
		content.Add(id, CachedTransform.FindChild(id).GetComponent<ChatRoomFieldInformation>());
		content[id].InitializeBase();
	}
	#endregion
	
	
	#region Updating
	private void DisableContent()
	{
		foreach (UIObject uiObject in content.Values)
		{	
			uiObject.Disable();
		}
	}
	
	
	public void UpdateInformation(ChatRoom chatRoom)
	{
		this.chatRoom = chatRoom;
		
		// InRoom maps to Joined, and every other state uses its enum name. A state whose name is
		// neither Available nor Full therefore has no entry, and the indexer below throws.
		string id = chatRoom.RoomState == ChatRoom.RoomStates.InRoom ? "Joined" : chatRoom.RoomState.ToString();
		
		DisableContent();
		content[id].UpdateInformation(chatRoom);
		
		joinButton.UpdateState(chatRoom.RoomState == ChatRoom.RoomStates.Full ? Button.States.Inactive : Button.States.Active);
		
		UpdateMessages();
	}
	
	
	private void UpdateMessages()
	{
		if (chatRoom != null)
		{
			cachedTransforms["MessageCount"].gameObject.SetActive(chatRoom.NewMessages.IsPositive());
			
			// Counts above the manager's cap show as the cap plus a sign. For example, a cap of 99
			// with 120 new messages gives 99+.
			messageCountLabel.text = chatRoom.NewMessages <= Manager<ChatManager>.Instance.MaxNewMessages
				? chatRoom.NewMessages.ToString() : Manager<ChatManager>.Instance.MaxNewMessages + "+";
		}
	}
	
	
	public override void Refresh()
	{
		UpdateMessages();
	}
	
	
	public void Join()
	{
		if (chatRoom.RoomState != ChatRoom.RoomStates.Full)
		{
			chatRoom.Join();
		}
	}
	
	
	public void Leave()
	{
		chatRoom.Leave(true);
	}
	#endregion
}
