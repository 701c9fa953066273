/*
 * Holds one input event in field order for SendInput; Type, an InputType value, picks which Data
 * member is read.
 */
using System.Runtime.InteropServices;

namespace WindowsInput.Native
{
	/// <remarks>http://msdn.microsoft.com/en-au/library/windows/desktop/ms646270(v=vs.85).aspx</remarks>
	[StructLayout(LayoutKind.Sequential)]
	internal struct INPUT
	{
		public uint Type;

		public MOUSEKEYBDHARDWAREINPUT Data;
	}
}
