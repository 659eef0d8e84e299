using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatManager : Manager<ChatManager>
{
    #region Properties

    [SerializeField]
    private IrcConnection irc;
    [SerializeField]
    private int maxMessages = 150;

    [SerializeField]
    private int maxNewMessages = 99;
    [SerializeField]
    private float timeBetweenMessages = 2.0f;

    [SerializeField]
    private WordFilter wordFilter = new WordFilter();

    [SerializeField]
    private ChatRoomList chatRooms = new ChatRoomList();

    private string nickname;
    private string uniqueCode;
    private string formattedNickname;

    #endregion //Properties


    #region Getters

    public int MaxMessages
    {
        get { return maxMessages; }
    }

    public int MaxNewMessages
    {
        get { return maxNewMessages; }
    }

    public float TimeBetweenMessages
    {
        get { return timeBetweenMessages; }
    }

    public WordFilter WordFilter
    {
        get { return wordFilter; }
    }

    public List<ChatRoom> ChatRooms
    {
        get { return chatRooms.List; }
    }

    public string Nickname
    {
        get { return nickname; }
    }

    public string FormattedNickname
    {
        get { return formattedNickname; }
    }

    public bool IsConnected
    {
        get { return irc.ConnectionState == IrcConnection.ConnectionStates.Registered; }
    }

    public bool HasConnectionError
    {
        get { return irc.ConnectionState == IrcConnection.ConnectionStates.Error; }
    }

    public bool HasNicknameError
    {
        get { return irc.ConnectionState == IrcConnection.ConnectionStates.ErroneusNickname; }
    }

    public bool IsDisconnected
    {
        get { return irc.ConnectionState == IrcConnection.ConnectionStates.Disconnected; }
    }

    public bool IsRegistered
    {
        get { return !string.IsNullOrEmpty(nickname); }
    }

    public ChatRoom ActiveRoom
    {
        get { return IsConnected ? chatRooms.List.Find(r => r.RoomState == ChatRoom.RoomStates.InRoom) : null; }
    }

    #endregion //Getters


    public override void Initialize()
    {
        base.Initialize();

        // We need a reference back to our irc connection
        irc.Initialize();

        wordFilter.Initialize();


        // Initialize our chat rooms
        chatRooms.List.HandleAction(r => r.Initialize(irc));
    }

    public void Connect()
    {
        // Start our IRC connection here
        irc.Connect(formattedNickname, nickname);


        // Show the progress message
        ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.ConnectingToChat);

        // We are currently connection, so make sure the popup messages are visible
        Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
    }

    public void GetChannels()
    {
        // Retrieve information for all our rooms again
        chatRooms.List.HandleAction(r => r.ChannelInfoReceived = false);
        irc.GetChannels();

        // Show the progress message
        ((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.RetrievingRooms);

        // We are currently loading the chat rooms, so make sure the popup messages are visible
        Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
    }


    // Validates our given nickname
    public bool RegisterNickname(string nickname)
    {
        // IRC doesnt allow spaces in the nickname, so we had to replace & remove them 
        if (!wordFilter.ContainsBadLanguage(nickname))
        {
            this.nickname = nickname;
            // The code length is 15 minus the nickname length, so the formatted nick stays about
            // 16 characters with the separator; a nickname of 15 or more characters gives a zero
            // or negative length.
            uniqueCode = CodeGenerator.Generate(15 - nickname.Length);
            // This format must match the one in SetData, or a reloaded nickname would differ from
            // a newly registered one.
            formattedNickname = string.Format ("{0}|{1}", nickname.Replace(' ', '_'), uniqueCode);

            // Save the game when setting the username, so even when we disconnect we are already registered
            HandleData.SaveGame();

            irc.UpdateNick();
            return true;
        }

        return false;
    }

	// Update is called once per frame
	void Update () 
    {
        // Handle all our irc logic
        irc.UpdateServer();
	}

    // Handle IRC errors
    public void HandleError(FeedbackMessage.MessageTypes messageType)
    {
        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(messageType);
        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

        // IRC can trigger while we are buying fuel, we want to close the popup and go back to the inventory tab
        Manager<MenuManager>.Instance.InventoryPopup.StartTab = InventoryPopup.TabPaths.InventoryTab;
    }

    // Handle IRC errors
    public void HandleNicknameError(FeedbackMessage.MessageTypes messageType)
    {
        ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(messageType);
        Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

        // Make sure we are completely disconnected
        Disconnect();

        // Retrieve the chat tab and make sure it show the nickname input
        ((ChatTab)Manager<MenuManager>.Instance.InventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("UsernameContent");
    }


    protected override void SetData()
    {
        nickname = saveData.Get("Username");
        // The unique code is loaded only with a saved username; without one the user stays
        // unregistered, since IsRegistered checks the nickname.
        if (!string.IsNullOrEmpty(nickname))
        {
            uniqueCode = saveData.Get("UniqueCode");
            formattedNickname = string.Format ("{0}|{1}", nickname.Replace(' ', '_'), uniqueCode);
        }
    }


    public override void GetData(Hashtable data)
    {
        // SetIf skips empty values, so an unregistered user never writes empty keys to the save.
        saveData.SetIf("Username", nickname, !string.IsNullOrEmpty(nickname));
        saveData.SetIf("UniqueCode", uniqueCode, !string.IsNullOrEmpty(uniqueCode));
        base.GetData(data);
    }


    // On app unpause, leave the chat rooms
    void OnApplicationPause(bool pauseStatus)
    {
        // Only handle the pause when we are registered but no longer connected
        if (!irc.IsConnected && IsRegistered)
        {
            // If we have not paused the app, handle the pause code
            if (!pauseStatus)
            {
                // Reset the menu state if we are in it
                InventoryPopup inventoryPopup = Manager<MenuManager>.Instance.InventoryPopup;
                if (inventoryPopup.Enabled && inventoryPopup.SelectedPath == InventoryPopup.TabPaths.ChatTab)
                {
                    // Rooms are left without a server reply, because the connection is already
                    // gone after the resume.
                    chatRooms.List.HandleAction(r => r.Leave(false));

                    // Change the content depending on our register state
                    if (!((ChatTab)inventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).Content["UsernameContent"].Enabled)
                        ((ChatTab)inventoryPopup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("ChatRoomsContent");
                }
            }
        }
    }



    public void Disconnect()
    {
        irc.Disconnect();
    }

    void OnApplicationQuit()
    {
        Disconnect();
    }
}
