using UnityEngine;

/// <summary>
/// Names the kinds of input a build can support. They are the flags of
/// InputSystem.PreferredInputDevice, so they combine with BuildProfile.SupportedInput.
/// </summary>
public static class InputProcessor
{
	public static class Supports
	{
		public const InputSystem.PreferredInputDevice Touch = InputSystem.PreferredInputDevice.Touch;
		public const InputSystem.PreferredInputDevice Controller = InputSystem.PreferredInputDevice.Controller;
	}
}
