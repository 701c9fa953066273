/*
 * Lists the column sort orders and table widths offered, in the order shown, and maps each value
 * to its display name.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// The report enumerations offered in drop-downs, with their display names.
	/// </summary>
	public static class ReportEnumHelper
	{
		public static IEnumerable<ColumnSortOrder> ColumnSortOrders { get; } = new[] { ColumnSortOrder.Ascending, ColumnSortOrder.Descending };

		public static IEnumerable<TableWidthType> TableWidthTypes { get; } = new[] { TableWidthType.Full, TableWidthType.TwoThirds, TableWidthType.Half, TableWidthType.Third };

		/// <summary>
		/// Any value other than Ascending is named "Descending".
		/// </summary>
		public static string Name( ColumnSortOrder order ) => order == ColumnSortOrder.Ascending ? "Ascending" : "Descending";

		public static string Name( TableWidthType width )
		{
			switch( width )
			{
				case TableWidthType.Half: return "Half Page";
				case TableWidthType.Third: return "One Third Page";
				case TableWidthType.TwoThirds: return "Two Thirds Page";
				// Full and any value outside the three named cases fall through to "Full Page".
				default: return "Full Page";
			}
		}
	}
}
