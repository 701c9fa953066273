using WindowsInput.Native;

namespace WindowsInput
{
	/// <summary>
	/// Defines the contract which is an adaptor around the native Windows API P/Invoke calls which are used to
	/// return information on the current state of the keyboard and mouse input.
	/// </summary>
	public interface IInputDeviceStateAdaptor
	{
		/// <summary>
		/// Indicates whether the specified virtual key is currectly down
		/// </summary>
		bool IsKeyDown(VirtualKeyCode keyCode);

		/// <summary>
		/// Indicates whether the specified virtual key is currently up
		/// </summary>
		bool IsKeyUp(VirtualKeyCode keyCode);

		/// <summary>
		/// Indicates whether the specified virtual key is currectly down, ignoring any artificial input (i.e. from keystroke, mouse_event)
		/// </summary>
		bool IsHardwareKeyDown(VirtualKeyCode keyCode);

		/// <summary>
		/// Indicates whether the specified virtual key is currently up, ignoring any artificial input (i.e. from keystroke, mouse_event)
		/// </summary>
		bool IsHardwareKeyUp(VirtualKeyCode keyCode);

		/// <summary>
		/// Check if a toggling key, such as NumLock is in effect
		/// </summary>
		bool IsTogglingKeyInEffect(VirtualKeyCode keyCode);
	}
}
