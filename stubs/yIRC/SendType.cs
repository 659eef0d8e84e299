// Stand-in for yIRC.SendType (the yIRC chat client library): the kind of text sent to a channel or user.
namespace yIRC {
	public enum SendType {
		/// <summary>A PRIVMSG.</summary>
		Message
	}
}
