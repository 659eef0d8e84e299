// Stand-in for InControl.InputManager (the InControl gamepad plug-in): the attached gamepads; none can be attached here.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl {
	public static class InputManager {
		static readonly ReadOnlyCollection<InputDevice> devices = new List<InputDevice>().AsReadOnly();

		public static ReadOnlyCollection<InputDevice> Devices {
			get { return devices; }
		}

		/// <summary>
		/// The gamepad last used, or InputDevice.Null when none is attached.
		/// </summary>
		public static InputDevice ActiveDevice {
			get { return devices.Count > 0 ? devices[0] : InputDevice.Null; }
		}
	}
}
