// Stand-in for yIRC.ErrorEventArgs (the yIRC chat client library): the server sent an ERROR line.
namespace yIRC {
	public class ErrorEventArgs : IrcEventArgs {
		internal ErrorEventArgs(IrcMessageData data, string errorMessage) : base(data) {
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}
}
