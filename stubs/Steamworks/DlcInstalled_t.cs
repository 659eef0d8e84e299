// Stand-in for Steamworks.DlcInstalled_t (Steamworks.NET): the callback data sent when a DLC was installed.
namespace Steamworks {
	public struct DlcInstalled_t {
	}
}
