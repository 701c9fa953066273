/*
 * Kind of data in a report column: a physical quantity, an integer, or text.
 */
namespace IXRARIX.Data.Report
{
	public enum ColumnType
	{
		Physical,
		Integer,
		Text
	}
}
