namespace WindowsInput.Native
{
	/// <summary>
	/// Flags that specify the type of input event. The system combines these flags with information from the 
	/// <see cref="MOUSEINPUT"/>, <see cref="KEYBDINPUT"/>, or <see cref="HARDWAREINPUT"/> structures to determine 
	/// how to simulate the hardware input event. 
	/// </summary>
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646270(v=vs.85).aspx</remarks>
	internal enum InputType : uint
	{
		/// <summary>
		/// The event is a mouse event. Use the mi structure of the union.
		/// </summary>
		Mouse = 0, // INPUT_MOUSE

		/// <summary>
		/// The event is a keyboard event. Use the ki structure of the union.
		/// </summary>
		Keyboard = 1, // INPUT_KEYBOARD

		/// <summary>
		/// The event is a hardware event. Use the hi structure of the union.
		/// </summary>
		Hardware = 2, // INPUT_HARDWARE
	}
}
