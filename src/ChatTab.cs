using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat page of the inventory popup, with three views of which one shows at a time:
/// UsernameContent (choose a nickname), ChatRoomsContent (the rooms with their state and new
/// messages) and ChatRoomContent (the room entered). Showing the tab connects a registered
/// player and lists the rooms.
/// </summary>
public class ChatTab : Tab
{
	#region Inspector Variables

	[SerializeField]
	private GameObject chatRoomFieldPrefab;

	/// <summary>
	/// How long the server is waited for before the connection counts as failed.
	/// </summary>
	[SerializeField]
	private float connectTimeout = 10.0f;

	/// <summary>
	/// How long the rooms are waited for before the list shows what has arrived.
	/// </summary>
	[SerializeField]
	private float roomsTimeout = 5.0f;

	#endregion

	#region Variables

	private Dictionary<string, UIObject> content = new Dictionary<string, UIObject>();
	private List<ChatRoomField> chatRoomFields = new List<ChatRoomField>();

	private UIInput usernameInput;
	private UIGrid roomGrid;

	#endregion

	#region Properties

	public Dictionary<string, UIObject> Content
	{
		get
		{
			return content;
		}
	}

	#endregion

	#region Initialization

	public override void InitializeBase()
	{
		base.InitializeBase();

		AddContent("UsernameContent");
		AddContent("ChatRoomsContent");
		AddContent("ChatRoomContent");

		usernameInput = content["UsernameContent"].CachedTransform.FindChild("Input").GetComponent<UIInput>();
		cachedTransforms.Add("Rooms", content["ChatRoomsContent"].CachedTransform.FindChild("ScrollView/Rooms"));
		roomGrid = cachedTransforms["Rooms"].GetComponent<UIGrid>();

		UpdateDragCamera(dragCamera);
	}

	private void AddContent(string id)
	{
		content.Add(id, CachedTransform.FindChild("Content/" + id).GetComponent<UIObject>());
		content[id].InitializeBase();
		content[id].gameObject.SetActive(false);
	}

	#endregion

	#region Visibility

	/// <summary>
	/// An unregistered player chooses a nickname first; a registered one is connected, or goes
	/// straight back to the room entered before.
	/// </summary>
	public override void Show()
	{
		base.Show();

		if (!Manager<ChatManager>.Instance.IsRegistered)
		{
			UpdateTab("UsernameContent");
		}
		else if (Manager<ChatManager>.Instance.ActiveRoom != null)
		{
			((ChatRoomContent)content["ChatRoomContent"]).UpdateRoom(Manager<ChatManager>.Instance.ActiveRoom);
			UpdateTab("ChatRoomContent");
		}
		else
		{
			StopCoroutine("Connect");
			StartCoroutine("Connect");
		}
	}

	public override void Disable()
	{
		StopCoroutine("Connect");

		// Leaving the tab leaves the room view, but the player stays in the room's channel.
		ChatRoom activeRoom = Manager<ChatManager>.Instance.ActiveRoom;
		if (activeRoom != null)
		{
			activeRoom.ExitRoom();
		}

		base.Disable();
	}

	/// <summary>
	/// Shows the view with the id and hides the others.
	/// </summary>
	public void UpdateTab(string id)
	{
		// The nickname view waits for the player, so a connection under way no longer shows the rooms.
		if (id == "UsernameContent")
		{
			StopCoroutine("Connect");
			CloseProgress();
		}

		foreach (KeyValuePair<string, UIObject> view in content)
		{
			if (view.Key != id)
			{
				view.Value.Disable();
			}
		}

		content[id].Enable();

		if (id == "ChatRoomsContent")
		{
			UpdateRooms();
		}
	}

	/// <summary>
	/// New messages arrived: the view shown is redrawn.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();

		if (content["ChatRoomContent"].Enabled)
		{
			content["ChatRoomContent"].Refresh();
		}
		else if (content["ChatRoomsContent"].Enabled)
		{
			chatRoomFields.HandleAction(f => f.Refresh());
		}
	}

	#endregion

	#region Connection

	/// <summary>
	/// Connects (when not connected yet), asks for the rooms and lists them once each room has
	/// answered or the wait is over. A nickname the server refuses brings back the nickname view;
	/// a failed or lost connection is reported to the player.
	/// </summary>
	private IEnumerator Connect()
	{
		ChatManager chatManager = Manager<ChatManager>.Instance;

		if (!chatManager.IsConnected)
		{
			// The link of a refused nickname is dropped, so a new nickname logs in afresh.
			if (chatManager.HasNicknameError)
			{
				chatManager.Disconnect();
			}

			chatManager.Connect();

			float connecting = 0.0f;
			while (!chatManager.IsConnected)
			{
				if (chatManager.HasNicknameError)
				{
					CloseProgress();
					chatManager.HandleNicknameError(FeedbackMessage.MessageTypes.IrcNicknameError);
					yield break;
				}

				if (chatManager.HasConnectionError || connecting >= connectTimeout)
				{
					CloseProgress();
					chatManager.HandleError(FeedbackMessage.MessageTypes.IrcConnectionError);
					yield break;
				}

				connecting += Time.deltaTime;
				yield return null;
			}
		}

		chatManager.GetChannels();

		float waited = 0.0f;
		while (chatManager.ChatRooms.Find(r => !r.ChannelInfoReceived) != null && waited < roomsTimeout)
		{
			waited += Time.deltaTime;
			yield return null;
		}

		CloseProgress();

		if (!chatManager.IsConnected)
		{
			chatManager.HandleError(FeedbackMessage.MessageTypes.IrcConnectionError);
			yield break;
		}

		UpdateTab("ChatRoomsContent");
	}

	/// <summary>
	/// Closes the chat's progress message; another message (a notice) stays up.
	/// </summary>
	private void CloseProgress()
	{
		if (Manager<MenuManager>.Instance.Messages.Current is ProgressMessage)
		{
			Manager<MenuManager>.Instance.Messages.Current.Close();
		}
	}

	/// <summary>
	/// The nickname typed in the username view: once it passes the word filter the player is
	/// connected.
	/// </summary>
	public void RegisterNickname()
	{
		string nickname = usernameInput.value.Trim();

		if (string.IsNullOrEmpty(nickname) || !Manager<ChatManager>.Instance.RegisterNickname(nickname))
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.IrcNicknameError);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
			return;
		}

		StopCoroutine("Connect");
		StartCoroutine("Connect");
	}

	#endregion

	#region Rooms

	private void UpdateRooms()
	{
		List<ChatRoom> chatRooms = Manager<ChatManager>.Instance.ChatRooms;

		InitializeObjects(chatRoomFields, chatRooms.Count, chatRoomFieldPrefab, cachedTransforms["Rooms"]);

		for (int i = 0; i < chatRoomFields.Count; i++)
		{
			if (i < chatRooms.Count)
			{
				chatRoomFields[i].Enable();
				chatRoomFields[i].UpdateInformation(chatRooms[i]);
			}
			else
			{
				chatRoomFields[i].Disable();
			}
		}

		roomGrid.Reposition();
	}

	#endregion
}
