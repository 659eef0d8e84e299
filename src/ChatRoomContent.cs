using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view of the chat room entered: its name, its messages (oldest at the top) and an input to
/// send one. A message goes out at most once every TimeBetweenMessages seconds, through the word
/// filter.
/// </summary>
public class ChatRoomContent : UIObject
{
	#region Inspector Variables

	[SerializeField]
	private GameObject chatMessageFieldPrefab;

	#endregion

	#region Variables

	private ChatRoom chatRoom;
	private List<ChatMessageField> messageFields = new List<ChatMessageField>();

	private UILabel titleLabel;
	private UIInput messageInput;
	private UITable messageTable;

	private float lastMessageTime = float.MinValue;

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Messages", CachedTransform.FindChild("ScrollView/Messages"));

		titleLabel = CachedTransform.FindChild("Title").GetComponent<UILabel>();
		messageInput = CachedTransform.FindChild("Input").GetComponent<UIInput>();
		messageTable = cachedTransforms["Messages"].GetComponent<UITable>();
	}

	#endregion

	#region Room

	public void UpdateRoom(ChatRoom chatRoom)
	{
		this.chatRoom = chatRoom;

		titleLabel.text = chatRoom.DisplayName;
		messageInput.value = string.Empty;

		Refresh();
	}

	/// <summary>
	/// Draws the room's messages, one field each; fields left over are hidden.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		if (chatRoom == null)
		{
			return;
		}

		InitializeObjects(messageFields, chatRoom.Messages.Count, chatMessageFieldPrefab, cachedTransforms["Messages"]);

		for (int i = 0; i < messageFields.Count; i++)
		{
			if (i < chatRoom.Messages.Count)
			{
				messageFields[i].UpdateInformation(chatRoom.Messages[i]);
			}
			else
			{
				messageFields[i].Disable();
			}
		}

		messageTable.Reposition();
	}

	/// <summary>
	/// Sends the typed message to the room.
	/// </summary>
	public void Send()
	{
		string message = messageInput.value.Trim();

		if (chatRoom == null || string.IsNullOrEmpty(message) || Time.realtimeSinceStartup - lastMessageTime < Manager<ChatManager>.Instance.TimeBetweenMessages)
		{
			return;
		}

		lastMessageTime = Time.realtimeSinceStartup;
		messageInput.value = string.Empty;

		chatRoom.Send(Manager<ChatManager>.Instance.WordFilter.Process(message));
	}

	/// <summary>
	/// Back to the rooms; the player stays in the room's channel.
	/// </summary>
	public void Back()
	{
		if (chatRoom != null)
		{
			chatRoom.ExitRoom();
		}

		((ChatTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("ChatRoomsContent");
	}

	/// <summary>
	/// Leaves the room's channel; ChatRoom shows the rooms again.
	/// </summary>
	public void Leave()
	{
		if (chatRoom != null)
		{
			chatRoom.Leave(true);
			chatRoom = null;
		}
	}

	#endregion
}
