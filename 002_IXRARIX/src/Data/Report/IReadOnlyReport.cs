namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A report as the data of a table: a table whose DataType is this type reports on the report
	/// and its settings rather than on model objects.
	/// </summary>
	public interface IReadOnlyReport
	{
	}
}
