// Stand-in for Steamworks.Callback (Steamworks.NET): a registered handler for one kind of Steam callback.
namespace Steamworks {
	public sealed class Callback<T> where T : struct {
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) {
			this.func = func;
		}

		/// <summary>
		/// Registers the handler. No Steam client runs here, so nothing is ever dispatched to it.
		/// </summary>
		public static Callback<T> Create(DispatchDelegate func) {
			return new Callback<T>(func);
		}
	}
}
