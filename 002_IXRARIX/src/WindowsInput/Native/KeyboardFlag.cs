using System;

namespace WindowsInput.Native
{
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646271(v=vs.85).aspx</remarks>
	[Flags]
	internal enum KeyboardFlag : uint
	{
		/// <summary>
		/// If specified, the scan code was preceded by a prefix byte that has the value 0xE0 (224).
		/// </summary>
		ExtendedKey = 0x0001,
		/// <summary>
		/// If specified, the key is being released. If not specified, the key is being pressed.
		/// </summary>
		KeyUp = 0x0002,
		/// <summary>
		/// If specified, the system synthesizes a VK_PACKET keystroke. The wVk parameter must be zero. 
		/// This flag can only be combined with the KEYEVENTF_KEYUP flag. 
		/// </summary>
		Unicode = 0x0004,
		/// <summary>
		/// If specified, wScan identifies the key and wVk is ignored.
		/// </summary>
		ScanCode = 0x0008
	}
}
