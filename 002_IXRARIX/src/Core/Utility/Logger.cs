using System;
using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The program's log: each entry is written, with its time and level, to the trace listeners.
	/// </summary>
	public class Logger
	{
		public static readonly Logger Instance = new Logger();

		readonly object mLock = new object();

		Logger()
		{
		}

		public void Error(string message)
		{
			Write("Error", message);
		}

		public void Warning(string message)
		{
			Write("Warning", message);
		}

		public void Information(string message)
		{
			Write("Information", message);
		}

		void Write(string level, string message)
		{
			lock (mLock)
			{
				Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}: {2}", DateTime.Now, level, message));
			}
		}
	}
}
