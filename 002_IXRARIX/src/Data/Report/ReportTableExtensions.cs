namespace IXRARIX.Data.Report
{
	public static class ReportTableExtensions
	{
		/// <summary>
		/// The title, preceded by the full names of the tables it is a sub-table of:
		/// "Pier Design: Error".
		/// </summary>
		public static string GetFullName( this IReportTable table )
		{
			return table.ParentTable == null ? table.Title : table.ParentTable.GetFullName() + ": " + table.Title;
		}
	}
}
