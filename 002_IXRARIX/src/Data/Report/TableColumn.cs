using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A column of one report table. Physical columns show numbers in the display unit of their
	/// unit type, whose name is the subheader; text columns show text and plain numbers. The
	/// header may be changed while a table generates; DefaultHeader stays as the column was made.
	/// </summary>
	public class TableColumn : ITableColumn
	{
		internal TableColumn( string header, ColumnType type, ETUnit unit, bool isDefault, bool allowsExtremes )
		{
			DefaultHeader = header;
			Header = header;
			ColumnType = type;
			UnitType = unit;
			IsDefaultColumn = isDefault;
			AllowsExtremes = allowsExtremes;
			ResetJustification();
		}

		public string DefaultHeader { get; }

		public string Header { get; internal set; }

		public string TipText => null;

		public string SubHeader => ColumnType == ColumnType.Physical ? Unit.showUnit( UnitType ) : "";

		public ColumnType ColumnType { get; }

		public ETUnit UnitType { get; }

		public bool IsDefaultColumn { get; }

		public bool AllowsExtremes { get; }

		public double TableFractionWidth { get; internal set; }

		public Justification Justification { get; internal set; }

		/// <summary>
		/// NaN marks a value that does not apply and shows as an empty cell.
		/// </summary>
		public string PhysicalText( double value )
		{
			if( double.IsNaN( value ) )
				return "";
			return Unit.show( UnitType, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
		}

		/// <summary>
		/// As the report preferences set for text and for number columns.
		/// </summary>
		internal void ResetJustification()
		{
			var preference = ColumnType == ColumnType.Text ? BaseTextReport.ColumnJustificationText : BaseTextReport.ColumnJustificationPhysical;
			Justification = (Justification)preference.CurrentOption;
		}
	}
}
