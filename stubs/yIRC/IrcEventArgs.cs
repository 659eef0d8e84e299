// Stand-in for yIRC.IrcEventArgs (the yIRC chat client library): the event data of a received line.
using System;

namespace yIRC {
	public class IrcEventArgs : EventArgs {
		internal IrcEventArgs(IrcMessageData data) {
			Data = data;
		}

		public IrcMessageData Data { get; private set; }
	}
}
