/*
 * Holds an editable copy of an ExtremeFilter's four settings. ExtremeFilter.ToBuilder passes the
 * filter to the constructor, and the grid edits the properties through their Category, DisplayName
 * and Description attributes. ToImmutable then builds a new filter from the current values.
 */
using System.ComponentModel;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// The editable form of an ExtremeFilter, shown in a property grid.
	/// </summary>
	public class ExtremeFilterBuilder : UIObject
	{
		internal ExtremeFilterBuilder( ExtremeFilter filter )
		{
			ExtremesOnly = filter.ExtremesOnly;
			ShowAllExtremes = filter.ShowAllExtremes;
			ScopeType = filter.ScopeType;
			IncludedRows = filter.IncludedRows;
		}

		[Category( "Extremes" )]
		[DisplayName( "Extremes Only" )]
		[Description( "Show only the rows that hold extreme values." )]
		public bool ExtremesOnly { get; set; }

		[Category( "Extremes" )]
		[DisplayName( "All Extreme Columns" )]
		[Description( "Yes: the extremes of every column that has them are shown.\r\nNo: only the extremes of the controlling (unity) column." )]
		public bool ShowAllExtremes { get; set; }

		[Category( "Extremes" )]
		[DisplayName( "Scope" )]
		[Description( "Find the extremes over the whole table or for each object." )]
		public Scope ScopeType { get; set; }

		[Category( "Extremes" )]
		[DisplayName( "Rows" )]
		[Description( "Which extreme rows are kept: the maximum, the minimum, both, both only when the sign changes, or the largest magnitude." )]
		public Included IncludedRows { get; set; }

		/// <summary>
		/// Edits to this builder never change the filter it came from. The new filter equals that
		/// filter when no setting was changed, since ExtremeFilter equality compares just these
		/// four values.
		/// </summary>
		public ExtremeFilter ToImmutable() => new ExtremeFilter( ExtremesOnly, ShowAllExtremes, ScopeType, IncludedRows );
	}
}
