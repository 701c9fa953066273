using System;
using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Assertions that flag bad arguments and states while debugging: a failure is written to the
	/// current log and breaks into an attached debugger; the program then goes on as it would.
	/// </summary>
	public static class Debugging
	{
		static Logger sLog = Logger.Instance;

		public static void SetCurrentLog(Logger log)
		{
			sLog = log ?? Logger.Instance;
		}

		public static void AssertObject(object value, string message)
		{
			if (value == null)
				Fail("null object: " + message);
		}

		/// <summary>
		/// Asserts that the value is there and hands it on, to assert inside an expression.
		/// </summary>
		public static T TeeAssertObject<T>(this T value, string message) where T : class
		{
			AssertObject(value, message);
			return value;
		}

		public static void AssertString(string value, string message)
		{
			if (string.IsNullOrEmpty(value))
				Fail("empty string: " + message);
		}

		public static void AssertCondition(bool condition, string message)
		{
			if (!condition)
				Fail(message);
		}

		public static void CheckCondition(bool condition)
		{
			if (!condition)
				Fail("check failed");
		}

		static void Fail(string message)
		{
			sLog.Error("Assertion failed: " + message + Environment.NewLine + new StackTrace(2, true));
			if (Debugger.IsAttached)
				Debugger.Break();
		}
	}
}
