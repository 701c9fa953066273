namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Writes to the program's log (Logger.Instance).
	/// </summary>
	public static class Log
	{
		public static void Error(string message)
		{
			Logger.Instance.Error(message);
		}

		public static void Warning(string message)
		{
			Logger.Instance.Warning(message);
		}

		public static void Information(string message)
		{
			Logger.Instance.Information(message);
		}
	}
}
