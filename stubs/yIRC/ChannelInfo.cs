// Stand-in for yIRC.ChannelInfo (the yIRC chat client library): one channel of a LIST reply.
namespace yIRC {
	public class ChannelInfo {
		internal ChannelInfo(int userCount) {
			UserCount = userCount;
		}

		/// <summary>
		/// The number of users visible in the channel.
		/// </summary>
		public int UserCount { get; private set; }
	}
}
