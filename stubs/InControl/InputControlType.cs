// Stand-in for InControl.InputControlType (the InControl gamepad plug-in): the controls of a gamepad an action can be bound to.
namespace InControl {
	public enum InputControlType {
		None,
		LeftStickLeft,
		LeftStickRight,
		LeftStickUp,
		LeftStickDown,
		RightStickLeft,
		RightStickRight,
		RightStickUp,
		RightStickDown,
		DPadLeft,
		DPadRight,
		DPadUp,
		DPadDown,
		LeftTrigger,
		RightTrigger,
		Action1,
		Action2,
		Action3,
		Action4,
		Start,
		Select,
		Options,
		Menu,
		Share
	}
}
