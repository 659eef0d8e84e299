// Stand-in for InControl.InputDevice (the InControl gamepad plug-in): one attached gamepad.
namespace InControl {
	public class InputDevice {
		/// <summary>
		/// The device that stands for "no gamepad attached".
		/// </summary>
		public static readonly InputDevice Null = new InputDevice("None");

		public InputDevice(string name) {
			Name = name;
		}

		public string Name { get; private set; }
	}
}
