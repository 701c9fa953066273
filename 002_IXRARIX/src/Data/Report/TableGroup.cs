namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Identifies a "group" of report rows—usually used for cells that pertain to subgroups within a table
	/// and cells that should be (initially) rendered differently from others in the same column.
	/// </summary>
	public enum TableGroup
	{
		/// <summary>
		/// Also used as the table category in IReportTable.Group.
		/// </summary>
		Model, Loads, Project, Results, Design, Graphic
	}
}
