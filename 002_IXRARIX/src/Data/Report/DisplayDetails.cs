using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Report
{
	public static class DisplayDetails
	{
		/// <summary>
		/// The text of a details cell: the lines that are not empty, one per line.
		/// </summary>
		public static string Display( this IEnumerable<string> details )
		{
			return string.Join( "\n", details.Where( d => !string.IsNullOrEmpty( d ) ) );
		}
	}
}
