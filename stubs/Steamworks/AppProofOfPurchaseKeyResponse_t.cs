// Stand-in for Steamworks.AppProofOfPurchaseKeyResponse_t (Steamworks.NET): the callback data sent when the answer to a proof-of-purchase key request.
namespace Steamworks {
	public struct AppProofOfPurchaseKeyResponse_t {
	}
}
