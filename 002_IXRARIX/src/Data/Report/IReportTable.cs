using System;
using System.Data;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Functional spec for a report table. A report table is tabular representation of data, such as boundary
	/// conditions on edges of plates, forces in beams, etc. Report tables may contain duplicate columns (for example,
	/// they could have both length and area cross sections for the kABZ coefficients). This facilitates showing data in
	/// different ways without duplicating report tables. All generated values are stored in macro format. Do not
	/// restrict the number of columns in tables, if multiple widths are needed, they can be displayed with multiple
	/// tables with identical names and a page split in between.
	/// </summary>
	public interface IReportTable
	{
		/// <summary>
		/// The Title of the table the user has selected, may (and typically will) differ from <code>DefaultTitle</code>.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// The title of the table as specified by its creator—it cannot be changed.
		/// </summary>
		string DefaultTitle { get; }

		/// <summary>
		/// Footnote text printed with the table; nothing in this contract says whether it may be
		/// null or empty.
		/// </summary>
		string Footnote { get; }

		/// <summary>
		/// Return a newly minted (default) copy of this table, so any changes the user made to its row limits,
		/// title, and columns will be discarded. Useful for producing multiple copies of a default table so they
		/// can be configured separately before being substitued into the target report.
		/// </summary>
		ReportTable CloneDefault();

		/// <summary>
		/// Descriptive text for the table, separate from both the user title and the default title.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Type of objects that must be included in the model for this table to be added to a default report.
		/// </summary>
		Type DataType { get; }

		/// <summary>
		/// Does this table's row type contain objects of type T? Or (if allowIsDerivedFrom is true)
		/// derived from T?
		/// </summary>
		bool TableContains( Type T, bool allowIsDerivedFrom );

		/// <summary>
		/// The category of table (model, loads, results, etc)
		/// </summary>
		TableGroup Group { get; }

		/// <summary>
		/// Is this a primary table?
		/// </summary>
		bool IsPrimary { get; }

		/// <summary>
		/// Is this table available for use at the Product level definition?
		/// </summary>
		bool IsAvailableForProductLevel { get; }

		/// <summary>
		/// If true, echo input data with results for this item in any report and/or table in which this
		/// table is inserted.
		/// </summary>
		bool EchoInput { get; }

		/// <summary>
		/// Level of detail of data included in table.
		/// </summary>
		Conciseness ConcisenessLevel { get; }

		/// <summary>
		/// Gets or sets the plane of the plate(s) whose data will be shown
		/// </summary>
		PlaneFilter PlatePlaneFilter { get; }

		/// <summary>
		/// Does this table let the user choose the XY plane of the plate(s) to show data from?
		/// </summary>
		bool NeedsPlaneFilter { get; }

		/// <summary>
		/// Page break should be inserted before starting to write this table.
		/// </summary>
		bool PageBreakBefore { get; }

		/// <summary>
		/// Removes all rows in this table without affecting the user-selected columns.
		/// </summary>
		void ClearRows();

		/// <summary>
		/// Generates contents of report table. This may apply limits (from extremes, named only/selected, etc.).
		/// True returned if rows were generated.
		/// </summary>
		bool Generate( ITextReport report );

		/// <summary>
		/// Table content should be aligned at the top of the table.
		/// Content is typically aligned in the middle of the table region.
		/// </summary>
		bool DataAlignTop { get; }

		/// <summary>
		/// Table content should use column headers as specified by the table
		/// designer.
		/// </summary>
		bool ShowColumnHeaders { get; }

		/// <summary>
		/// Column headers should be displayed in white text.
		/// </summary>
		bool WhiteColumnHeaders { get; }

		/// <summary>
		/// Lists all columns available in a table, regardless of whether they are in / out.
		/// </summary>
		IReadOnlyList<ITableColumn> AvailableColumns { get; }

		/// <summary>
		/// Determines whether a given column will be included in generated tables.
		/// </summary>
		bool IsColumnIncluded( ITableColumn column );

		/// <summary>
		/// Determines whether the column with the given index<br />
		/// will be included in generated tables.
		/// </summary>
		bool IsColumnIncluded( int availbleIndex );

		/// <summary>
		/// Lists only available columns that are currently included
		/// in the table to be generated. The definition of a plate loads table
		/// might include PD, Pu, PuD, and PuDS columns. However, if the user
		/// rejects PuD and PuDS, these columns will NOT appear in the result of
		/// <code>IncludedColumns</code>.
		/// </summary>
		IReadOnlyList<ITableColumn> IncludedColumns { get; }

		/// <summary>
		/// A sort is applied following table row generation.
		/// This property indicates the sort column, and will be the
		/// index into AvailableColumns when user sorts are stored
		/// in the preferences file.
		/// </summary>
		int SortColumn { get; }

		/// <summary>
		/// Direction of the table column sort.
		/// </summary>
		ColumnSortOrder SortOrder { get; }

		/// <summary>
		/// Toggles the sort direction for this report table.
		/// </summary>
		void ToggleSortOrder();

		/// <summary>
		/// True if extreme values can be limited to include a predefined number of high and low values--see
		/// ExtremeFilter property.
		/// </summary>
		bool CouldShowExtremesOnly { get; }

		/// <summary>
		/// Defines filter for restricting tables to show only extreme values. Only used if CouldShowExtremesOnly is true.
		/// </summary>
		ExtremeFilter ExtremeFilter { get; }

		/// <summary>
		/// Number of locations where max/min results may be printed.
		/// </summary>
		int MemberResultLocations { get; }

		/// <summary>
		/// Returns true if this table *could* generate rows for the given report.
		/// Useful for showing if a table *would* show anything
		/// or if it would be empty for a given report.<br />
		/// NOTE: WouldGenerateReport does NOT actually instruct
		/// a table to generate rows. Tables performing a call<br />
		/// to WouldGenerateRows do not become dirty
		/// (will not need to be generated if requested later).
		/// </summary>
		bool WouldGenerateRows( ITextReport report );

		/// <summary>
		/// True if this table has generated rows as of
		/// the most recent call to Generate.
		/// </summary>
		bool HaveGeneratedRows { get; }

		/// <summary>
		/// Number of rows available in this table—only valid if <code>Generate</code>
		/// has been called since the last time the table's configuration was changed.
		/// </summary>
		int GeneratedRowCount { get; }

		/// <summary>
		/// Gets a readonly List of TableRow objects. This is valid
		/// only following a generation operation.
		/// </summary>
		IReadOnlyList<TableRow> GeneratedRows { get; }

		/// <summary>
		/// Gets cell at specified location. Converts to string using format used by generated report.
		/// Returns "" if unable.
		/// </summary>
		TableCell GeneratedCell( int row, int col );

		/// <summary>
		/// Builds a DataTable with the same content as this table. All cells will be converted to coherent
		/// English Unit strings.
		/// forReportViewer - (optional) indicates whether this table will be displayed in a Stimulsoft report
		/// viewer control. If true, this control will not be fooled by cell data containing a newline character,
		/// it will display it as an empty cell. We therefore replace newline characters in the data with an escaped
		/// version "\n" which the report viewer displays as normal.
		/// maximumRowCount - (optional) to avoid excessively large datasets, generated DataTables can be truncated to
		/// a maximum of N rows, where N is this parameter. A value of 0 means no truncation.
		/// </summary>
		DataTable AsDataTable( bool forReportViewer, int maximumRowCount );

		/// <summary>
		/// Generates a tab-delimited string containing the contents of this table.
		/// </summary>
		string AsDelimitedText( ITextReport report, char delim );

		/// <summary>
		/// Tests whether any generated row refers to the given model object.
		/// </summary>
		bool RowsContain( IBaseData obj );

		/// <summary>
		/// Indicates whether this table is a subtable to be ordinarily contained by another primary table
		/// rather than being included in the document as a primary table of its own.
		/// </summary>
		bool IsSubTable { get; }

		/// <summary>
		/// Indicates whether this table is compressed horizontally (see TableWidthType)
		/// </summary>
		bool IsCompressedHorizontally { get; }

		/// <summary>
		/// Determines the relative width that a table should occupy while being displayed:
		/// Full, Half, OneThird, or TwoThirds of the available space on the page.
		/// </summary>
		TableWidthType WidthType { get; }

		/// <summary>
		/// Identifies a subset of tables that are considered a group. This is meant to apply when the
		/// calculateTableOrder calculation is only able to provide a partial ordering of the
		/// states—it may not be able to determine where this table goes relative to the other tables,
		/// so these tables are given a grouping that at least keeps them together.
		///
		///  -1: Ungrouped, end of chain.
		///   0: Model group (Shapes, Nodes, Materials, etc.)
		///   1: Loads (static load and mass information)
		///   2: Project (Results, Analysis Cases, Results Analysis Cases, etc.)
		///   3: Results (Plate Force, etc.)
		///   4: Design (IS, RC and SM Designs, etc.)
		/// </summary>
		int GroupingID { get; }

		/// <summary>
		/// Indicates whether this table contains a SubTable.
		/// See general comments in the definition of the SubTable property.
		/// </summary>
		bool HasSubTables { get; }

		/// <summary>
		/// Returns the table of which this is a subtable, or null if this
		/// is a primary (not a sub) table
		/// </summary>
		IReportTable ParentTable { get; }

		/// <summary>
		/// "A sub-table is a table that normally will be part of another normal root table,
		/// but it can be optionally present to itself as a root table. For instance, SRC Design
		/// Tables are subtables that optionally appear as their own root table. The presence of
		/// subtables guarantees that the return from Tables and ReportTables will be the same,
		/// since every subtable (root or not) will be returned by both calls."
		/// </summary>
		IEnumerable<IReportTable> SubTables { get; }
	}
}
