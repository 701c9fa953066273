using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// A problem met while loading a database or data file at start-up, with what the user can do
	/// about it.
	/// </summary>
	public class BaseDataError
	{
		public BaseDataError(string error, string suggestion, string location, string fileName, bool isFatal, Exception exception)
		{
			Error = error;
			Suggestion = suggestion;
			Location = location;
			FileName = fileName;
			IsFatal = isFatal;
			Exception = exception;
		}

		public string Error { get; }

		/// <summary>What the user can do to fix it.</summary>
		public string Suggestion { get; }

		/// <summary>Where the fix is made (a folder, a settings page).</summary>
		public string Location { get; }

		/// <summary>The file that could not be read; empty when no file is involved.</summary>
		public string FileName { get; }

		/// <summary>True when the program cannot go on.</summary>
		public bool IsFatal { get; }

		public Exception Exception { get; }
	}
}
