/*
 * Builds one chat line for display, either from an incoming IRC event or from text the local
 * player typed, running names and text through the chat manager's word filter.
 */
using System;

public class ChatMessage
{		
	#region Member Variables
	private string nickname;
	private string realname;
	private string message;
	#endregion
		
	#region Member Properties
	public string Nickname { get { return nickname; } }

	public string Realname { get { return realname; } }
	
	public string Message { get { return message; } }

	public bool IsPlayer { get { return nickname == Manager<ChatManager>.Instance.FormattedNickname; } }
	#endregion
	
	#region Constructors
	public ChatMessage (yIRC.IrcEventArgs e) {
		nickname = e.Data.Nick;
		message = Manager<ChatManager>.Instance.WordFilter.Process(e.Data.Message);
		// The display name is the part of the nick before the first '|', with underscores turned
		// into spaces, so "Big_Bob|x" gives "Big Bob".
		realname = Manager<ChatManager>.Instance.WordFilter.Process(nickname.Split('|').First().Replace('_', ' '));
	}

	public ChatMessage (string message) {
		// The player's own text is stored as given, without passing through the word filter.
		this.message = message;
		nickname = Manager<ChatManager>.Instance.FormattedNickname;
		realname = Manager<ChatManager>.Instance.WordFilter.Process(Manager<ChatManager>.Instance.Nickname);
	}
	#endregion
}
