/*
 * Represents one chat room backed by an IRC channel. SetCredentials derives the channel name and
 * password from the room id. Channel list replies update the room's user count and state. Incoming
 * and sent lines go into a bounded message list that refreshes the chat tab UI. Initialize must
 * supply the IrcConnection before Join, Send or Leave are used. A room moves from Available or
 * Full to InRoom through Join and the connection's join callback, drops back to Joined on
 * ExitRoom, and returns to Available on Leave.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ChatRoom : BaseClass 
{
	/// <summary>
	/// The declared order matters, because Join, UpdateInformation and Leave compare states with
	/// &lt; Joined and &gt; Full.
	/// </summary>
	public enum RoomStates {
		Available,
		Full,
		Joined,
		InRoom
	}

	#region Member Variables
	[SerializeField]
	private string id = string.Empty;
	[SerializeField]
	private string displayName = string.Empty;
	[SerializeField]
	private string description = string.Empty;
	[SerializeField]
	private int userLimit = 100;
	[SerializeField]
	private int numberOfOperators = 1;

	/// <summary>
	/// Counts lines received while the room is not on screen, and EnterRoom resets it to zero.
	/// </summary>
	private int newMessages = 0;
	private int numberOfUsers = 0;
	private List<ChatMessage> messages = new List<ChatMessage>();
	private IrcConnection irc = null;
	private string channelId = string.Empty;
	private string channelPassword = string.Empty;
	private bool channelInfoReceived = false;
	private RoomStates roomState = RoomStates.Available;
	#endregion

	#region Member Properties
	public string Id { get { return id; } }

	public string DisplayName { get { return displayName; } }

	public string Description { get { return description; } }
	
	public List<ChatMessage> Messages { get { return messages; } }
	
	public int NewMessages { get { return newMessages; } }
	
	public string ChannelId { get { return channelId; } }
	
	public string ChannelPassword { get { return channelPassword; } }
	
	public bool ChannelInfoReceived { 
		get { return channelInfoReceived; } 
		set { channelInfoReceived = value; }
	}
	
	public RoomStates RoomState { get { return roomState; } }

	/// <summary>
	/// Adds the operator slots to the configured limit, so 100 users and 1 operator give 101.
	/// </summary>
	public int UserLimit { get { return userLimit + numberOfOperators; } }

	/// <summary>
	/// IntExtensions.Max caps the users at the limit, for example 40 users with limit 100 shows
	/// "40/100" and 120 shows "100/100".
	/// </summary>
	public string NumberOfUsersFormatted { get { return string.Format("{0}/{1}", numberOfUsers.Max(userLimit), userLimit); } }
	#endregion
		
	#region Methods
	public void Initialize (IrcConnection irc) {
		this.irc = irc;
	}
	
	public void SetCredentials (string baseChannelId) {
		// With base "game" and id "Main_Room" this gives "game-main-room". The password is the
		// first 23 characters of that name's hashed string, and Substring throws if the hashed
		// string is shorter.
		channelId = string.Format("{0}-{1}", baseChannelId, id.ToLower().Replace('_', '-'));
		channelPassword = channelId.ToHashedString().Substring(0, 23);
	}
	
	public void UpdateInformation (yIRC.ChannelInfo channelInfo) {
		// Operators are left out of the count, so a channel reporting 41 users with 1 operator
		// shows 40.
		numberOfUsers = channelInfo.UserCount - numberOfOperators;
		
		// Rooms not yet joined are Full at capacity and Available again below it; a joined room
		// stays enterable even at capacity.
		if (roomState < RoomStates.Joined) {
			roomState = numberOfUsers >= userLimit ? RoomStates.Full : RoomStates.Available;
		}
		
		channelInfoReceived = true;
	}
	
	protected override string GetLabel () {
		return displayName;
	}
	
	public void Join () {
		if (roomState < RoomStates.Joined) {
			// A room not yet joined goes through the IRC join behind a progress message, and
			// EnterRoom runs later when the connection reports the join.
			JoinRoom();
		}
		else {
			EnterRoom();
		}
	}
	
	private void JoinRoom () {
		((ProgressMessage) Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.JoiningRoom);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		irc.JoinChannel(this);
	}
	
	public void EnterRoom () {
		newMessages = 0;

		if (Manager<MenuManager>.Instance.Messages.Assigned) {
			Manager<MenuManager>.Instance.Messages.Current.Close();
		}

		Manager<MenuManager>.Instance.InGameMenu.ChatButton.Refresh();
		roomState = RoomStates.InRoom;
		ChatTab chatTab = (ChatTab) Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab];
		((ChatRoomContent) chatTab.Content["ChatRoomContent"]).UpdateRoom(this);
		chatTab.UpdateTab("ChatRoomContent");
	}
	
	public void ExitRoom () {
		roomState = RoomStates.Joined;
	}
	
	public void Send (string message) {
		irc.SendMessage(message, this);
		// The sent line is added locally as the player's own message and never counts as unread.
		AddMessage(message);
	}
	
	public void Receive (yIRC.IrcEventArgs e) {
		ChatTab chatTab = (ChatTab) Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab];
		// The line counts as unread unless this room is in InRoom and both the chat tab and its
		// room content are enabled.
		if (roomState != RoomStates.InRoom || !chatTab.Enabled || !chatTab.Content["ChatRoomContent"].Enabled) {
			newMessages++;
		}

		Manager<MenuManager>.Instance.InGameMenu.ChatButton.Refresh();
		messages.Add(new ChatMessage(e));
		// Drops the oldest lines first until at most MaxMessages remain.
		while(messages.Count > Manager<ChatManager>.Instance.MaxMessages) {
			messages.RemoveAt(0);
		}

		chatTab.Refresh();
	}
	
	public void AddMessage (string message) {
		ChatTab chatTab = (ChatTab) Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab];
		Manager<MenuManager>.Instance.InGameMenu.ChatButton.Refresh();
		messages.Add(new ChatMessage(message));
		while(messages.Count > Manager<ChatManager>.Instance.MaxMessages) {
			messages.RemoveAt(0);
		}
		
		chatTab.Refresh();
	}
	
	public void Leave ( bool updateRooms = true) {
		// Only Joined or InRoom rooms part the channel. Passing updateRooms as false skips
		// redrawing the room list.
		if (roomState > RoomStates.Full) {
			irc.LeaveChannel(this);
			messages.Clear();
			roomState = RoomStates.Available;
			
			if (updateRooms) {
				((ChatTab) Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("ChatRoomsContent");
			}
		}
	}
	#endregion
}
