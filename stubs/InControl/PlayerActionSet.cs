// Stand-in for InControl.PlayerActionSet (the InControl gamepad plug-in): a game's named actions, read from one device.
namespace InControl {
	public abstract class PlayerActionSet {
		/// <summary>
		/// The device the actions read: the active gamepad, or InputDevice.Null when none is attached.
		/// </summary>
		public InputDevice Device {
			get { return InputManager.ActiveDevice; }
		}

		protected PlayerAction CreatePlayerAction(string name) {
			return new PlayerAction(name);
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction) {
			return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
		}
	}
}
