// Stand-in for Steamworks.GameOverlayActivated_t (Steamworks.NET): the callback data sent when the Steam overlay opened or closed.
namespace Steamworks {
	public struct GameOverlayActivated_t {
		/// <summary>
		/// Non-zero when the overlay opened.
		/// </summary>
		public byte m_bActive;
	}
}
