/*
 * Serializable drop-down selection list whose items are chat rooms.
 */
using System;

[Serializable]
public class ChatRoomList : SelectionDropDownList<ChatRoom> 
{
}
