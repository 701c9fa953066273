using System;
using System.Collections.Generic;
using System.Globalization;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A generated row of a report table. Cells are placed by the index of their column in the
	/// order the table added its columns, and are formatted for that column when added.
	/// </summary>
	public class TableRow
	{
		readonly IReadOnlyList<TableColumn> mColumns;
		readonly List<TableCell> mCells = new List<TableCell>();

		internal TableRow( IReadOnlyList<TableColumn> columns, IBaseData data )
		{
			mColumns = columns;
			Data = data;
		}

		/// <summary>
		/// The object the row reports on; null for rows about no single object.
		/// </summary>
		public IBaseData Data { get; }

		public TableCell Cell( int column ) => column >= 0 && column < mCells.Count ? mCells[column] : TableCell.Empty;

		public void AddCell( int column, string text, string tipText = "" )
		{
			Set( column, new TableCell( text, double.NaN, false, tipText ) );
		}

		/// <summary>
		/// The value is in internal units; a physical column shows it in its display unit.
		/// </summary>
		public void AddCell( int column, double value, string tipText = "" )
		{
			var col = column < mColumns.Count ? mColumns[column] : null;
			string text;
			if( col != null && col.ColumnType == ColumnType.Physical )
				text = col.PhysicalText( value );
			else if( double.IsNaN( value ) )
				text = "";
			else if( value == Math.Round( value ) && Math.Abs( value ) < 1e15 )
				text = value.ToString( "0", CultureInfo.CurrentCulture );
			else
				text = Unit.show( ETUnit.UNITLESS_UNIT, value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
			Set( column, new TableCell( text, value, true, tipText ) );
		}

		void Set( int column, TableCell cell )
		{
			while( mCells.Count <= column )
				mCells.Add( TableCell.Empty );
			mCells[column] = cell;
		}
	}
}
