using System;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Describes one column of a report table: its header text, data type, units, formatting and
	/// width.
	/// </summary>
	public interface ITableColumn
	{
		/// <summary>
		/// Header text appears in table header above the subheader (if any).
		/// If a non-standard measure is submitted (such as a total running width, K_ABZ_L^2[kips] for
		/// instance, the "Header" MUST define the header this way--Header = "Total Running Width,
		/// K[Abz]*L^2[kips])—the universal for T&S is the initial string, "Total Running Width" which
		/// identifies the table column as one that contains running width information. After the comma is
		/// the header text created by the calling routine and this information varies from table to
		/// table—in this, Top and Bottom Steel in a T and S table will show K[Abz]*Length^2 [kips] as
		/// a header, but the Plate Results table will contain (K[Abz]*Length^2 [kips]) * Area.kip as the
		/// header.
		/// </summary>
		string Header { get; }

		/// <summary>
		/// Text that is to appear when "mouse over" exists for the corresponding cell.
		/// If not implemented, can be null.
		/// </summary>
		string TipText { get; }

		/// <summary>
		/// Subheader text appears in table header below the header.
		/// </summary>
		string SubHeader { get; }

		/// <summary>
		/// Type of data in column.
		/// </summary>
		ColumnType ColumnType { get; }

		/// <summary>
		/// Unit type for values in the column.
		/// </summary>
		ETUnit UnitType { get; }

		/// <summary>
		/// Indicates whether this column ought to be included in the given default
		/// table. Note that the default report procedure will also check type-related
		/// inclusion criteria and AvailableAtProductLevel.
		/// </summary>
		bool IsDefaultColumn { get; }

		/// <summary>
		/// Indicates whether this table supports including maximum and minimum results.
		/// </summary>
		bool AllowsExtremes { get; }

		/// <summary>
		///  Called to convert a cell value to the text appropriate value at this column. These cell values are
		///  typically related to regional spacing and language issues,
		/// </summary>
		string PhysicalText( double value );

		/// <summary>
		/// Preferred percent of table width that will be occupied by this column. This will scale to be as wide as
		/// is conveniently possible while within the range allowed by the table
		/// </summary>
		double TableFractionWidth { get; }

		/// <summary>
		/// Horizontal alignment of the cell text: Left, Center or Right.
		/// </summary>
		Justification Justification { get; }
	}
}
