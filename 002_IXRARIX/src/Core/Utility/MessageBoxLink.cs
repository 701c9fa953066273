using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Lets code below the user interface show a message: the UI sets the callbacks that show
	/// message boxes; while none is set (validation runs, tests) the message goes to the log.
	/// </summary>
	public static class MessageBoxLink
	{
		/// <summary>Shows an information message (text, caption).</summary>
		public static Action<string, string> ShowInfoCallback { get; set; }

		/// <summary>Shows a warning message (text, caption).</summary>
		public static Action<string, string> ShowWarningCallback { get; set; }

		public static void ShowInfo(string message, string caption)
		{
			if (ShowInfoCallback != null)
				ShowInfoCallback(message, caption);
			else
				Log.Information(caption + ": " + message);
		}

		public static void ShowWarning(string message, string caption)
		{
			if (ShowWarningCallback != null)
				ShowWarningCallback(message, caption);
			else
				Log.Warning(caption + ": " + message);
		}
	}
}
