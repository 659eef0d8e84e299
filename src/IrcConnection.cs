/*
 * Wraps one IRC client used by the chat rooms. Initialize maps each room's derived channel name to
 * its ChatRoom, and Connect creates the client, wires its event handlers and logs in. UpdateServer
 * must then be called repeatedly so the client reads incoming data and raises those handlers. List
 * replies update room user counts, and channel messages are routed to the matching room. A join
 * either opens the room, for a client, or registers the channel with ChanServ, for the server
 * user. Connection state follows client events and nickname errors.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class IrcConnection : BaseClass
{		
	public enum ConnectionStates { Disconnected, Connected, Registered, Error, ErroneusNickname };
	public enum UserTypes { Client, Server };

	#region Member Variables
	[SerializeField]
	private bool handleDebugging = false;
	[SerializeField]
	private string server = string.Empty;
	[SerializeField]
	private int port = 0;
	[SerializeField]
	private string baseChannel = string.Empty;

	private yIRC.IrcClient client = null;
	private ConnectionStates connectionState = ConnectionStates.Disconnected;
	private UserTypes userType = UserTypes.Client;
	private List<string> channels = new List<string>();
	private Dictionary<string, ChatRoom> chatRooms = new Dictionary<string, ChatRoom>();
	/// <summary>
	/// Holds the room whose client join is pending, so that only that room is opened when its join
	/// event arrives.
	/// </summary>
	private ChatRoom roomToJoin = null;
	#endregion
	
	#region Member Properties
	public bool IsConnected { get { return client != null && client.IsConnected; } }
	
	/// <summary>
	/// Sends the current formatted nickname only while connected; otherwise it does nothing.
	/// </summary>
	public void UpdateNick () {
		if (IsConnected) {
			client.Nick(Manager<ChatManager>.Instance.FormattedNickname);
		}
	}
	
	public ConnectionStates ConnectionState { get { return connectionState; } }
	#endregion
	
	#region Methods
	public override void Initialize ()
	{
		// Clearing first lets repeated calls rebuild both lookups, but two rooms with the same
		// ChannelId make Dictionary.Add throw.
		channels.Clear();
		chatRooms.Clear();
		
		foreach (ChatRoom chatRoom in Manager<ChatManager>.Instance.ChatRooms) {
			chatRoom.SetCredentials(baseChannel);
			channels.Add(chatRoom.ChannelId);
			chatRooms.Add(chatRoom.ChannelId, chatRoom);
		}
	}
	
	public void Connect (string username, string realname, string password = null, UserTypes userType = UserTypes.Client) {
		this.userType = userType;

		// Calling Connect while already connected only changes userType and keeps the existing
		// client and login.
		if (!IsConnected) {
			client = new yIRC.IrcClient();
			client.Encoding = System.Text.Encoding.UTF8;
			client.SendDelay = 200;
			client.ActiveChannelSyncing = true;
			client.OnConnectionError += OnConnectionError;
			client.OnConnected += OnConnected;
			client.OnDisconnected += OnDisconnected;
			client.OnError += OnError;
			client.OnRawMessage += OnRawMessage;
			client.OnQueryMessage += OnQueryMessage;
			client.OnRegistered += OnRegistered;
			client.OnJoin += OnChannelJoined;
			client.OnList += OnListHandled;
			client.Connect(server, port);

			// The client logs in with name and realname only, while the server user also passes
			// its username and password.
			switch (userType) {
				case UserTypes.Client:
					client.Login(username, realname, 0);
					break;
				case UserTypes.Server:
					client.Login(username, realname, 0, username, password);
					break;
			}
		}
	}

	private void OnConnected (object sender, System.EventArgs e) {
		connectionState = ConnectionStates.Connected;
	}
	
	private void OnConnectionError (object sender, System.EventArgs e) {
		connectionState = ConnectionStates.Error;
	}
	
	private void OnRegistered (object sender, System.EventArgs e) {
		connectionState = ConnectionStates.Registered;
	}
	
	private void OnDisconnected (object sender, System.EventArgs e) {
		connectionState = ConnectionStates.Disconnected;
	}
	
	public void Disconnect () {
		if (IsConnected) {
			client.Quit();
			client.Disconnect();
		}
	}
	
	public void GetChannels() {
		// Sends one LIST request per room channel, and the replies come back through
		// OnListHandled.
		channels.HandleAction(c => {
			client.List(c);
		});
	}
	
	public void JoinChannel (ChatRoom chatRoom) {
		roomToJoin = chatRoom;
		// Needs a client created by Connect. The room is remembered so that
		// OnChannelJoinedAsClient can match it.
		client.Join(chatRoom.ChannelId, chatRoom.ChannelPassword);
	}
	
	public void SendMessage (string message, ChatRoom chatRoom) {
		client.SendMessage(yIRC.SendType.Message, chatRoom.ChannelId, message);
	}
	
	public void LeaveChannel (ChatRoom chatRoom) {
		client.Part(chatRoom.ChannelId);
	}
	
	public void UpdateServer() {
		if (IsConnected) {
			client.ListenOnce(false);
		}
	}

	private void OnChannelJoined (object sender, yIRC.JoinEventArgs e) {
		ChatRoom receivedData = Manager<ChatManager>.Instance.ChatRooms.Find(r => r.ChannelId == e.Channel);

		if (receivedData != null) {
			switch (userType) {
			case UserTypes.Client:
				OnChannelJoinedAsClient(receivedData);
				break;
			case UserTypes.Server:
				OnChannelJoinedAsServer(receivedData);
				break;
			}
		}
	}
	
	private void OnChannelJoinedAsClient (ChatRoom chatRoom) {
		// Joins for any other room are ignored, and the pending marker is cleared once the
		// requested room is opened.
		if (roomToJoin == chatRoom) {
			chatRoom.EnterRoom();
			roomToJoin = null;
		}
	}
	
	private void OnChannelJoinedAsServer (ChatRoom chatRoom) {
		// Registers the channel, locks its key to the room password and locks its user limit to
		// UserLimit, for example 101 for a 100-user room with 1 operator.
		client.WriteLine(string.Format("ChanServ REGISTER {0} {1}", chatRoom.ChannelId, chatRoom.ChannelPassword));
		client.WriteLine(string.Format("ChanServ SET {0} MLOCK +k {1}", chatRoom.ChannelId, chatRoom.ChannelPassword));
		client.WriteLine(string.Format("ChanServ SET {0} MLOCK +l {1}", chatRoom.ChannelId, chatRoom.UserLimit));
		client.WriteLine(string.Format("ChanServ SET {0} guard on", chatRoom.ChannelId)); // Forces ChanServ to stay in the channel
	}
	
	private void OnListHandled (object sender, yIRC.ListEventArgs e) {
		// List replies for channels that belong to no room are ignored.
		if (chatRooms.ContainsKey(e.Data.Channel)) {
			chatRooms[e.Data.Channel].UpdateInformation(e.ListInfo);
		}
	}
	
	private void OnError (object sender, yIRC.ErrorEventArgs e) {
		Debug.LogError(string.Format("[Error={0}] {1}", e.Data.Type, e.ErrorMessage));
	}
	
	private void OnRawMessage (object sender, yIRC.IrcEventArgs e) {
		if (handleDebugging) {
			Debug.Log(string.Format("[RawMessage={0}] {1}", e.Data.Type, e.Data.Message));
		}

		switch (e.Data.Type) {
		case yIRC.ReceiveType.ChannelMessage:
			// Lines are routed to rooms only in play mode and only for channels of known rooms.
			if (Application.isPlaying && chatRooms.ContainsKey(e.Data.Channel)) {
				chatRooms[e.Data.Channel].Receive(e);
			}
			break;
		case yIRC.ReceiveType.ErrorMessage:
			switch(e.Data.ReplyCode) {
				case yIRC.ReplyCode.ErrorErroneusNickname:
				case yIRC.ReplyCode.ErrorNicknameInUse:
					// Feedback is shown only when the error arrives after registration, as with a
					// later nick change. In every case the state becomes ErroneusNickname.
					if (ConnectionState == ConnectionStates.Registered) {
						Manager<ChatManager>.Instance.HandleNicknameError(FeedbackMessage.MessageTypes.IrcNicknameError);
					}
					connectionState = ConnectionStates.ErroneusNickname;
					break;
			}
			break;
		}
	}
	
	private void OnQueryMessage (object sender, yIRC.IrcEventArgs e) {
		if (handleDebugging) {
			Debug.Log(string.Format("[QueryMessage={0}] {1}", e.Data.Type, e.Data.Message));
		}
	}
	#endregion
}
