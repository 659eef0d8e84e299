// Stand-in for yIRC.ReceiveType (the yIRC chat client library): the kind of a line the server sent.
namespace yIRC {
	public enum ReceiveType {
		Unknown,
		/// <summary>The welcome reply (001) that ends registration.</summary>
		Login,
		Join,
		/// <summary>One channel of a LIST reply (322).</summary>
		List,
		ChannelMessage,
		/// <summary>A PRIVMSG sent to this user rather than to a channel.</summary>
		QueryMessage,
		/// <summary>A numeric error reply (400 to 599).</summary>
		ErrorMessage,
		/// <summary>An ERROR line; the server closes the link after it.</summary>
		Error
	}
}
