using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Makes available information concerning a report.
	/// The content a report generated from a file consists of a list of ReportTables.
	/// Each report table can generate its own content from the current model/results in the program.
	/// The ITextReport interface provides filtering mechanisms that may be considered by each report
	/// table. This gives the report table the ability to restrict its results to objects that fit
	/// a filter provided in the report.
	/// </summary>
	public interface ITextReport
	{
		/// <summary>
		/// Official name of this report.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Status of this file.
		/// </summary>
		ReportStatus Status { get; }

		/// <summary>
		/// Returns true if this report is encoded in the
		/// customer style format (XML).
		/// </summary>
		bool IsCustomerStyle { get; }

		/// <summary>
		/// Filters are set per object type: the type argument selects which filter applies, so two
		/// types can be filtered differently.
		/// </summary>
		ModelObjectFilter Filter<T>();
		string NameFilterString<T>();
		/// <summary>
		/// The unnamed filter offers only ShowAll or ShowSelected, because name matching cannot
		/// apply to unnamed objects.
		/// </summary>
		UnnamedObjectFilter UnnamedFilter<T>();

		/// <summary>
		/// List of service case names.
		/// If no service cases are specified, report tables refer to all service cases.
		/// If service cases are specified, report tables should show results for those service cases only.
		/// </summary>
		IReadOnlyList<string> ServiceCaseNameFilter { get; }

		/// <summary>
		/// List of result case names.
		/// If no result cases are specified, report tables refer to all result cases.
		/// If result cases are specified, report tables should show results for those result cases only.
		/// </summary>
		IReadOnlyList<string> ResultCaseNameFilter { get; }

		/// <summary>
		/// Lists any tables that *could* be added to this report.
		/// If a table requires Plates, Beams, etc. that are not present, that table will not be listed.
		/// This will, however, include tables that will apprear empty if generated due to
		/// ShowNameMatch, ShowSelected, or CriticalOnly.
		/// The table need not be added to report to appear in this list.
		/// The list may be sorted any way the caller wants.
		/// </summary>
		IReadOnlyList<IReportTable> AvailableTables { get; }

		/// <summary>
		/// Lists the tables currently included in the report.
		/// </summary>
		IReadOnlyList<IReportTable> IncludedTables { get; }

		/// <summary>
		/// Tells if this report needs to be (re)generated.
		/// The table list itself counts, as do any report tables
		/// which themselves need regeneration.
		/// </summary>
		bool NeedsGeneration { get; }

		/// <summary>
		/// Currently selected report table.
		/// </summary>
		IReportTable SelectedTable { get; }

		/// <summary>
		/// Tells whether the report keeps a filter for the given type; the lookup uses a Type at
		/// run time, not a generic.
		/// </summary>
		bool ContainsFilterableType( Type t );

		/// <summary>
		/// True when some included tables are laid out next to each other, judging by the
		/// TableWidthType values below Full.
		/// </summary>
		bool HasSideBySideTables { get; }

		/// <summary>
		/// Generates a tab-delimited string containing the report text,
		/// formatted for inclusion in a spreadsheet.
		/// </summary>
		string AsDelimitedText( char delim );

		/// <summary>
		/// Asks if this report is interested in
		/// objects of the given type.
		/// This is not any different than asking if the resulting table contains rows for this object.
		/// </summary>
		bool Show<T>( T obj ) where T : BaseData;
	}
}
