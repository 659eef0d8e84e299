// Stand-in for yIRC.JoinEventArgs (the yIRC chat client library): a user, this client included, joined a channel.
namespace yIRC {
	public class JoinEventArgs : IrcEventArgs {
		internal JoinEventArgs(IrcMessageData data, string channel) : base(data) {
			Channel = channel;
		}

		public string Channel { get; private set; }
	}
}
