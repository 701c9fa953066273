using IXRARIX.FEA;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	/// <summary>
	/// Base for program report tables. The typed GenerateTable receives the program report.
	/// </summary>
	public abstract class BaseReportTable : ReportTable
	{
		/// <summary>
		/// Generate the text represented by this table using the given report.
		/// </summary>
		/// <param name="report">Report that contains this table.</param>
		/// <param name="testOnly">Whether or not to test that this table has non-zero entries,
		/// i.e. would generate content within the report if created.</param>
		/// <returns>Whether or not this table has non-zero entries.</returns>
		protected abstract bool GenerateTable(IProgramTextReport report, bool testOnly);
		
		/// <summary>
		/// Returns true if the table is available for the given project.
		/// </summary>
		public abstract bool IsAvailableForProject(IReadOnlyProject project);

		/// <summary>
		/// Constructor.
		/// </summary>
		protected BaseReportTable(string title, TableGroup group, bool primary = true) : base(title, group, primary){}

		/// <summary>
		/// A report that is not an IProgramTextReport is passed on as null, and the override must
		/// cope with that.
		/// </summary>
		protected override bool GenerateTable(ITextReport report, bool testOnly)
		{
			return GenerateTable(report as IProgramTextReport, testOnly);
		}
		
		/// <summary>
		/// Returns true if the table is available for the given actions.
		/// </summary>
		public virtual bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern) => false;

		/// <summary>
		/// Returns true if the report requires members' results locations.
		/// </summary>
		public virtual bool UsesMemberResultLocations => false;
	}
}
