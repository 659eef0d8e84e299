// Stand-in for Steamworks.MicroTxnAuthorizationResponse_t (Steamworks.NET): the callback data sent when the player's answer to a microtransaction.
namespace Steamworks {
	public struct MicroTxnAuthorizationResponse_t {
	}
}
