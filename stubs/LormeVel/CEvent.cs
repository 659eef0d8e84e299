// Stand-in for LormeVel.FLE.CEvent (the FLE event library): the payload of a dispatched event.
namespace LormeVel.FLE {
	public class CEvent {
	}
}
