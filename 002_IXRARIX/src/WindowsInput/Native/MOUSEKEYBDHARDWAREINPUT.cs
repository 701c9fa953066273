/*
 * Overlays the mouse, keyboard and hardware records at offset zero, like the native union, so its
 * size is that of the largest.
 */
using System.Runtime.InteropServices;

namespace WindowsInput.Native
{
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646270(v=vs.85).aspx</remarks>
	/// <remarks>http://www.pinvoke.net/default.aspx/Structures/INPUT.html</remarks>
	[StructLayout(LayoutKind.Explicit)]
	internal struct MOUSEKEYBDHARDWAREINPUT
	{
		/// <summary>
		/// Writing any member overwrites the bytes of the others.
		/// </summary>
		[FieldOffset(0)]
		public MOUSEINPUT Mouse;
		[FieldOffset(0)]
		public KEYBDINPUT Keyboard;
		[FieldOffset(0)]
		public HARDWAREINPUT Hardware;
	}
}
