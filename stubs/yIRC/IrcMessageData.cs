// Stand-in for yIRC.IrcMessageData (the yIRC chat client library): one line the server sent, taken apart.
namespace yIRC {
	public class IrcMessageData {
		internal IrcMessageData(ReceiveType type, ReplyCode replyCode, string nick, string channel, string message) {
			Type = type;
			ReplyCode = replyCode;
			Nick = nick;
			Channel = channel;
			Message = message;
		}

		public ReceiveType Type { get; private set; }

		/// <summary>
		/// The numeric of a numeric reply, otherwise ReplyCode.Null.
		/// </summary>
		public ReplyCode ReplyCode { get; private set; }

		/// <summary>
		/// The nickname of the sender, or the server name for server lines.
		/// </summary>
		public string Nick { get; private set; }

		public string Channel { get; private set; }

		/// <summary>
		/// The trailing text of the line, e.g. the text of a PRIVMSG.
		/// </summary>
		public string Message { get; private set; }
	}
}
