using System;
using System.Runtime.InteropServices;

namespace WindowsInput.Native
{
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646271(v=vs.85).aspx</remarks>
	[StructLayout(LayoutKind.Sequential)]
	internal struct KEYBDINPUT
	{
		/// <summary>
		/// A virtual-key code. The code must be a value in the range 1 to 254. 
		/// If the dwFlags member specifies KEYEVENTF_UNICODE, wVk must be 0.
		/// </summary>
		public ushort KeyCode;

		/// <summary>
		/// A hardware scan code for the key. If dwFlags specifies KEYEVENTF_UNICODE, 
		/// wScan specifies a Unicode character which is to be sent to the foreground application.
		/// </summary>
		public ushort Scan;

		/// <summary>
		/// Specifies various aspects of a keystroke. See the <see cref="Native.KeyboardFlag"/> enumeration for more information.
		/// </summary>
		public uint Flags;

		/// <summary>
		/// The time stamp for the event, in milliseconds. If this parameter is zero, the system will provide its own time stamp.
		/// </summary>
		public uint Time;

		/// <summary>
		/// An additional value associated with the key stroke.
		/// </summary>
		public IntPtr ExtraInfo;
	}
}
