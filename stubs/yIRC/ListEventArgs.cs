// Stand-in for yIRC.ListEventArgs (the yIRC chat client library): one channel of a LIST reply arrived.
namespace yIRC {
	public class ListEventArgs : IrcEventArgs {
		internal ListEventArgs(IrcMessageData data, ChannelInfo listInfo) : base(data) {
			ListInfo = listInfo;
		}

		public ChannelInfo ListInfo { get; private set; }
	}
}
