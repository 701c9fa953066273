using System;
using System.Runtime.InteropServices;

namespace WindowsInput.Native
{
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646273(v=vs.85).aspx</remarks>
	[StructLayout(LayoutKind.Sequential)]
	internal struct MOUSEINPUT
	{
		/// <summary>
		/// The absolute position of the mouse, or the amount of motion since the last mouse event was generated, depending on the value of the <see cref="Flags"/> field. 
		/// Absolute data is specified as the x coordinate of the mouse; relative data is specified as the number of pixels moved. 
		/// </summary>
		public int X;
		/// <summary>
		/// The absolute position of the mouse, or the amount of motion since the last mouse event was generated, depending on the value of the <see cref="Flags"/> field. 
		/// Absolute data is specified as the y coordinate of the mouse; relative data is specified as the number of pixels moved. 
		/// </summary>
		public int Y;

		/// <summary>
		/// If dwFlags contains MOUSEEVENTF_WHEEL, then mouseData specifies the amount of wheel movement. 
		/// A positive value indicates that the wheel was rotated forward, away from the user; a negative value indicates that the wheel was rotated backward, toward the user. One wheel click is defined as WHEEL_DELTA, which is 120. 
		/// If dwFlags contains MOUSEEVENTF_XDOWN or MOUSEEVENTF_XUP, then mouseData specifies which X buttons were pressed or released. 
		/// This value may be any combination of the following flags. XBUTTON1 = 0x0001, XBUTTON2 = 0x0002
		/// If dwFlags contains flags other than MOUSEEVENTF_WHEEL, MOUSEEVENTF_XDOWN, or MOUSEEVENTF_XUP, then mouseData should be zero.
		/// </summary>
		/// <remarks>Must be unsigned because the spec uses terms like 'value may be any combination of' which mean you cant use twos compliment like a signed integer.</remarks>
		public uint MouseData;

		/// <summary>
		/// A set of bit flags that specify various aspects of mouse motion and button clicks. 
		/// The bits in this member can be any reasonable combination of the following values.
		/// </summary>
		public uint Flags;

		/// <summary>
		/// The time stamp for the event, in milliseconds. If this parameter is zero, the system will provide its own time stamp.
		/// </summary>
		public uint Time;

		/// <summary>
		/// An additional value associated with the mouse event.
		/// </summary>
		public IntPtr ExtraInfo;
	}
}
