// Stand-in for InControl.PlayerAction (the InControl gamepad plug-in): one named action and the gamepad controls bound to it.
using System.Collections.Generic;

namespace InControl {
	public class PlayerAction {
		readonly List<InputControlType> bindings = new List<InputControlType>();

		internal PlayerAction(string name) {
			Name = name;
		}

		public string Name { get; private set; }

		public void AddDefaultBinding(InputControlType control) {
			if (!bindings.Contains(control)) {
				bindings.Add(control);
			}
		}

		/// <summary>
		/// How far the bound controls are pressed, 0 to 1. No gamepad can be attached here, so the
		/// set's device is always InputDevice.Null and nothing is ever pressed.
		/// </summary>
		public float Value {
			get { return 0f; }
		}

		public bool IsPressed {
			get { return Value > 0f; }
		}

		/// <summary>
		/// True in the frame the action became pressed.
		/// </summary>
		public bool WasPressed {
			get { return false; }
		}
	}
}
