// Stand-in for Steamworks.RegisterActivationCodeResponse_t (Steamworks.NET): the callback data sent when the answer to a product key registration.
namespace Steamworks {
	public struct RegisterActivationCodeResponse_t {
	}
}
