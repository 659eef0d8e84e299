// Stand-in for yIRC.ReplyCode (the yIRC chat client library): the numeric replies of the IRC protocol (RFC 2812) the client reads.
namespace yIRC {
	public enum ReplyCode {
		Null = 0,
		Welcome = 1,
		List = 322,
		ErrorErroneusNickname = 432,
		ErrorNicknameInUse = 433
	}
}
