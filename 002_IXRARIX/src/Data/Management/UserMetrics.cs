using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// Counts the commands of a session; the report goes to the program's log.
	/// </summary>
	public class UserMetrics
	{
		readonly Dictionary<string, int> mCounts = new Dictionary<string, int>();

		public void Record(string command)
		{
			mCounts.TryGetValue(command, out int count);
			mCounts[command] = count + 1;
		}

		/// <summary>
		/// Logs the commands used, most used first, and starts counting anew.
		/// </summary>
		public void SendReport()
		{
			if (mCounts.Count == 0)
				return;
			Log.Information("Commands used: " + string.Join(", ", mCounts.OrderByDescending(p => p.Value).ThenBy(p => p.Key).Select(p => p.Key + " " + p.Value)));
			mCounts.Clear();
		}
	}
}
