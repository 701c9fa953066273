/*
 * Sort direction for a report table column: ascending or descending.
 */
namespace IXRARIX.Data.Report
{
	public enum ColumnSortOrder
	{
		Ascending,
		Descending
	}
}
