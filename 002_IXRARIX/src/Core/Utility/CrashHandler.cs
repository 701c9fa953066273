using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	public static class CrashHandler
	{
		/// <summary>
		/// True when the program should catch unhandled exceptions and report the crash itself;
		/// false under a debugger, which then stops at the exception.
		/// </summary>
		public static bool HandleCrashes()
		{
			return !Debugger.IsAttached;
		}
	}
}
