using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Base of every report table. A table adds its columns in its constructor, then
	/// ResetTableDefaults includes the default ones; GenerateTable adds rows, whose cells are
	/// placed by the index of their column in that order. After generation the extreme filter
	/// keeps the extreme rows and the rows are sorted on the sort column, ties going by the other
	/// included columns from left to right. A table made of sub-tables keeps them in mSubTables.
	/// </summary>
	public abstract class ReportTable : IReportTable
	{
		/// <summary>
		/// The number of places along a member its results are reported at, in a new table.
		/// </summary>
		public static readonly IntPreference DefaultMemberOffsetsCount = new IntPreference( "Member Result Offsets", 5, 2, 201 );

		/// <summary>
		/// The most pages a printed report may have before it is cut short with a warning.
		/// </summary>
		public static readonly IntPreference DefaultMaximumPageCount = new IntPreference( "Maximum Report Pages", 500, 1, 100000 );

		readonly List<TableColumn> mColumns = new List<TableColumn>();
		List<TableColumn> mIncluded = new List<TableColumn>();
		List<TableRow> mRows = new List<TableRow>();
		bool mHaveGeneratedRows;
		int mSortColumn;

		protected readonly List<ReportTable> mSubTables = new List<ReportTable>();
		protected TableWidthType mWidthType = TableWidthType.Full;

		protected ReportTable( string title, TableGroup group, bool isPrimary = true )
		{
			DefaultTitle = title;
			Title = title;
			Group = group;
			IsPrimary = isPrimary;
			EchoInput = true;
			ShowColumnHeaders = true;
			MemberResultLocations = DefaultMemberOffsetsCount.IntValue;
			ExtremeFilter = ExtremeFilter.ShowAllDefault;
			NeedsGeneration = true;
		}

		#region Description

		public string Title { get; protected internal set; }

		public string DefaultTitle { get; }

		public string Footnote => "";

		public abstract ReportTable CloneDefault();

		public abstract string Description { get; }

		public abstract Type DataType { get; }

		/// <summary>
		/// With allowIsDerivedFrom the row type may also derive from T, or T from the row type.
		/// </summary>
		public bool TableContains( Type T, bool allowIsDerivedFrom )
		{
			return DataType == T || (allowIsDerivedFrom && (T.IsAssignableFrom( DataType ) || DataType.IsAssignableFrom( T )));
		}

		public TableGroup Group { get; }

		public bool IsPrimary { get; }

		public bool IsAvailableForProductLevel => true;

		public bool EchoInput { get; set; }

		public Conciseness ConcisenessLevel => Conciseness.Typical;

		public PlaneFilter PlatePlaneFilter => PlaneFilter.MidPlane;

		public bool NeedsPlaneFilter => false;

		public bool PageBreakBefore { get; set; }

		public bool DataAlignTop => false;

		public bool ShowColumnHeaders { get; protected set; }

		public bool WhiteColumnHeaders => false;

		public TableWidthType WidthType
		{
			get => mWidthType;
			set => mWidthType = value;
		}

		public bool IsCompressedHorizontally => mWidthType != TableWidthType.Full;

		public int GroupingID
		{
			get
			{
				switch( Group )
				{
					case TableGroup.Model: return 0;
					case TableGroup.Loads: return 1;
					case TableGroup.Project: return 2;
					case TableGroup.Results: return 3;
					case TableGroup.Design: return 4;
					default: return -1;
				}
			}
		}

		public int MemberResultLocations { get; set; }

		#endregion

		#region Columns

		protected void AddTableColumn( string header, bool visible = true, bool detail = false )
		{
			mColumns.Add( new TableColumn( header, ColumnType.Text, ETUnit.UNITLESS_UNIT, visible, detail ) );
		}

		/// <summary>
		/// detail marks a column whose values the extreme filter ranks.
		/// </summary>
		protected void AddTableColumn( string header, ETUnit unit, bool visible = true, bool detail = false )
		{
			mColumns.Add( new TableColumn( header, ColumnType.Physical, unit, visible, detail ) );
		}

		/// <summary>
		/// Includes the default columns with even widths, sorted on the first one, with every
		/// header and justification as made.
		/// </summary>
		protected void ResetTableDefaults()
		{
			foreach( var column in mColumns )
			{
				column.Header = column.DefaultHeader;
				column.ResetJustification();
			}
			mIncluded = mColumns.Where( c => c.IsDefaultColumn ).ToList();
			EvenWidths();
			mSortColumn = 0;
		}

		/// <summary>
		/// Renames the column first made with the given header.
		/// </summary>
		protected void ModifyTableColumnHeader( string header, string newHeader )
		{
			var column = mColumns.FirstOrDefault( c => c.DefaultHeader == header ) ?? mColumns.FirstOrDefault( c => c.Header == header );
			if( column != null )
				column.Header = newHeader;
		}

		public IReadOnlyList<ITableColumn> AvailableColumns => mColumns;

		public bool IsColumnIncluded( ITableColumn column ) => mIncluded.Contains( column as TableColumn );

		public bool IsColumnIncluded( int availbleIndex ) => availbleIndex >= 0 && availbleIndex < mColumns.Count && mIncluded.Contains( mColumns[availbleIndex] );

		/// <summary>
		/// Set to this table's columns in the order to show them; the sort stays on its column
		/// when that is still included, and the widths become even.
		/// </summary>
		public IReadOnlyList<ITableColumn> IncludedColumns
		{
			get => mIncluded;
			set
			{
				var sorted = SortedColumn;
				mIncluded = value.Select( Find ).Where( c => c != null ).Distinct().ToList();
				mSortColumn = Math.Max( 0, mIncluded.IndexOf( sorted ) );
				EvenWidths();
			}
		}

		TableColumn Find( ITableColumn column )
		{
			if( column is TableColumn own && mColumns.Contains( own ) )
				return own;
			var header = (column as TableColumn)?.DefaultHeader ?? column?.Header;
			return mColumns.FirstOrDefault( c => c.DefaultHeader == header );
		}

		/// <summary>
		/// Moves an included column; the sort follows its column.
		/// </summary>
		public void MoveColumn( int iColumnFrom, int iColumnTo )
		{
			if( iColumnFrom < 0 || iColumnFrom >= mIncluded.Count || iColumnTo < 0 || iColumnTo >= mIncluded.Count )
				return;
			var sorted = SortedColumn;
			var column = mIncluded[iColumnFrom];
			mIncluded.RemoveAt( iColumnFrom );
			mIncluded.Insert( iColumnTo, column );
			mSortColumn = Math.Max( 0, mIncluded.IndexOf( sorted ) );
		}

		/// <summary>
		/// Fractions of the table width for the included columns in order; null or empty makes
		/// them even.
		/// </summary>
		public void ChangeColumnWidths( double[] fractions )
		{
			if( fractions == null || fractions.Length == 0 )
			{
				EvenWidths();
				return;
			}
			for( int i = 0; i < Math.Min( fractions.Length, mIncluded.Count ); i++ )
				mIncluded[i].TableFractionWidth = fractions[i];
		}

		public void SetJustification( ITableColumn column, Justification j )
		{
			var own = Find( column );
			if( own != null )
				own.Justification = j;
		}

		void EvenWidths()
		{
			foreach( var column in mIncluded )
				column.TableFractionWidth = 1.0 / mIncluded.Count;
		}

		#endregion

		#region Sorting and extremes

		/// <summary>
		/// A position in the included columns.
		/// </summary>
		public int SortColumn
		{
			get => mSortColumn;
			set => mSortColumn = value;
		}

		public ColumnSortOrder SortOrder { get; set; }

		public void ToggleSortOrder()
		{
			SortOrder = SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
		}

		TableColumn SortedColumn => mSortColumn >= 0 && mSortColumn < mIncluded.Count ? mIncluded[mSortColumn] : null;

		/// <summary>
		/// True when a column allows extremes.
		/// </summary>
		public virtual bool CouldShowExtremesOnly => mColumns.Any( c => c.AllowsExtremes );

		public ExtremeFilter ExtremeFilter { get; set; }

		void SortRows()
		{
			var primary = SortedColumn;
			if( primary == null )
				return;
			var keys = mIncluded.Where( c => c != primary ).Select( c => mColumns.IndexOf( c ) ).ToList();
			int first = mColumns.IndexOf( primary );
			int sign = SortOrder == ColumnSortOrder.Descending ? -1 : 1;
			mRows = mRows.OrderBy( r => r, Comparer<TableRow>.Create( ( a, b ) =>
			{
				int c = sign * CompareCells( a.Cell( first ), b.Cell( first ) );
				for( int i = 0; c == 0 && i < keys.Count; i++ )
					c = CompareCells( a.Cell( keys[i] ), b.Cell( keys[i] ) );
				return c;
			} ) ).ToList();
		}

		/// <summary>
		/// Numbers come before text and empty cells last; text compares digit runs as numbers, so
		/// "P2" comes before "P10".
		/// </summary>
		static int CompareCells( TableCell a, TableCell b )
		{
			int rank( TableCell c ) => c.IsNumber && !double.IsNaN( c.Value ) ? 0 : c.Text.Length > 0 ? 1 : 2;
			int ra = rank( a ), rb = rank( b );
			if( ra != rb )
				return ra.CompareTo( rb );
			if( ra == 0 )
				return a.Value.CompareTo( b.Value );
			return CompareNatural( a.Text, b.Text );
		}

		static int CompareNatural( string a, string b )
		{
			int i = 0, j = 0;
			while( i < a.Length && j < b.Length )
			{
				if( char.IsDigit( a[i] ) && char.IsDigit( b[j] ) )
				{
					int si = i, sj = j;
					while( i < a.Length && char.IsDigit( a[i] ) ) i++;
					while( j < b.Length && char.IsDigit( b[j] ) ) j++;
					string na = a.Substring( si, i - si ).TrimStart( '0' ), nb = b.Substring( sj, j - sj ).TrimStart( '0' );
					int c = na.Length != nb.Length ? na.Length.CompareTo( nb.Length ) : string.CompareOrdinal( na, nb );
					if( c != 0 )
						return c;
				}
				else
				{
					int c = string.Compare( a[i].ToString(), b[j].ToString(), StringComparison.CurrentCultureIgnoreCase );
					if( c != 0 )
						return c;
					i++;
					j++;
				}
			}
			return (a.Length - i).CompareTo( b.Length - j );
		}

		#endregion

		#region Generation

		/// <summary>
		/// Adds rows for the report; with testOnly it only tells whether it would have any.
		/// </summary>
		protected abstract bool GenerateTable( ITextReport report, bool testOnly );

		/// <summary>
		/// Set when the report's data or the table's settings changed since the last Generate.
		/// </summary>
		internal bool NeedsGeneration { get; set; }

		protected TableRow AddRow( IBaseData data = null )
		{
			var row = new TableRow( mColumns, data );
			mRows.Add( row );
			return row;
		}

		public void ClearRows()
		{
			mRows.Clear();
			mHaveGeneratedRows = false;
		}

		public bool Generate( ITextReport report )
		{
			ClearRows();
			mHaveGeneratedRows = GenerateTable( report, false );
			if( CouldShowExtremesOnly )
				mRows = ExtremeFilter.Apply( mRows, mColumns );
			SortRows();
			NeedsGeneration = false;
			return mHaveGeneratedRows;
		}

		/// <summary>
		/// Asks GenerateTable in test mode; rows already generated are kept.
		/// </summary>
		public virtual bool WouldGenerateRows( ITextReport report )
		{
			var rows = mRows;
			mRows = new List<TableRow>();
			try
			{
				return GenerateTable( report, true );
			}
			finally
			{
				mRows = rows;
			}
		}

		public bool HaveGeneratedRows => mHaveGeneratedRows;

		public int GeneratedRowCount => mRows.Count;

		public IReadOnlyList<TableRow> GeneratedRows => mRows;

		/// <summary>
		/// col is a position in the included columns.
		/// </summary>
		public TableCell GeneratedCell( int row, int col )
		{
			if( row < 0 || row >= mRows.Count || col < 0 || col >= mIncluded.Count )
				return TableCell.Empty;
			return mRows[row].Cell( mColumns.IndexOf( mIncluded[col] ) );
		}

		public bool RowsContain( IBaseData obj )
		{
			return mRows.Any( r => ReferenceEquals( r.Data, obj ) ) || mSubTables.Any( t => t.RowsContain( obj ) );
		}

		#endregion

		#region Sub-tables

		public bool IsSubTable => ParentTable != null;

		public bool HasSubTables => mSubTables.Count > 0;

		public IReportTable ParentTable { get; protected set; }

		public IEnumerable<IReportTable> SubTables => mSubTables;

		/// <summary>
		/// Takes the parent's extreme filter and width.
		/// </summary>
		protected void MatchParent()
		{
			ExtremeFilter = ParentTable.ExtremeFilter;
			mWidthType = ParentTable.WidthType;
		}

		/// <summary>
		/// Replaces the sub-tables with the given generated ones; a present sub-table equal to a
		/// new one stays, with its settings, and is generated again. With testOnly nothing
		/// changes. True when there are sub-tables.
		/// </summary>
		protected bool UpdateSubTables( ITextReport report, bool testOnly, IEnumerable<ReportTable> tables, Func<ReportTable, ReportTable, bool> equal )
		{
			if( testOnly )
				return tables.Any();
			var old = mSubTables.ToList();
			var result = new List<ReportTable>();
			foreach( var table in tables )
			{
				var same = old.FirstOrDefault( o => equal( o, table ) );
				if( same == null )
					result.Add( table );
				else
				{
					old.Remove( same );
					same.Generate( report );
					result.Add( same );
				}
			}
			mSubTables.Clear();
			mSubTables.AddRange( result );
			return mSubTables.Count > 0;
		}

		#endregion

		#region Output

		/// <summary>
		/// The included columns with the generated cell texts. Headers carry their unit, repeated
		/// headers a number; for the report viewer line breaks become the text "\n".
		/// maximumRowCount 0 keeps every row.
		/// </summary>
		public DataTable AsDataTable( bool forReportViewer, int maximumRowCount )
		{
			var table = new DataTable( Title );
			foreach( var column in mIncluded )
			{
				string name = HeaderText( column );
				string unique = name;
				for( int n = 2; table.Columns.Contains( unique ); n++ )
					unique = name + " (" + n + ")";
				table.Columns.Add( unique, typeof( string ) );
			}
			var indices = mIncluded.Select( c => mColumns.IndexOf( c ) ).ToList();
			foreach( var row in maximumRowCount > 0 ? mRows.Take( maximumRowCount ) : mRows )
			{
				table.Rows.Add( indices.Select( i =>
				{
					string text = row.Cell( i ).Text;
					return (object)(forReportViewer ? text.Replace( "\r\n", "\\n" ).Replace( "\n", "\\n" ) : text);
				} ).ToArray() );
			}
			return table;
		}

		/// <summary>
		/// The title, the header line and a line per row, generated first when needed; a table
		/// of sub-tables gives theirs. A cell holding the delimiter, a line break or a quote is
		/// quoted as spreadsheets expect.
		/// </summary>
		public string AsDelimitedText( ITextReport report, char delim )
		{
			if( NeedsGeneration )
				Generate( report );
			var text = new StringBuilder();
			AppendText( text, delim );
			return text.ToString();
		}

		void AppendText( StringBuilder text, char delim )
		{
			if( HasSubTables )
			{
				foreach( var table in mSubTables )
				{
					table.AppendText( text, delim );
					text.AppendLine();
				}
				return;
			}
			text.AppendLine( Quote( Title, delim ) );
			if( ShowColumnHeaders )
				text.AppendLine( string.Join( delim.ToString(), mIncluded.Select( c => Quote( HeaderText( c ), delim ) ) ) );
			var indices = mIncluded.Select( c => mColumns.IndexOf( c ) ).ToList();
			foreach( var row in mRows )
				text.AppendLine( string.Join( delim.ToString(), indices.Select( i => Quote( row.Cell( i ).Text, delim ) ) ) );
		}

		static string HeaderText( TableColumn column )
		{
			string unit = column.SubHeader;
			return string.IsNullOrEmpty( unit ) ? column.Header : column.Header + " (" + unit + ")";
		}

		static string Quote( string text, char delim )
		{
			if( text.IndexOf( delim ) < 0 && text.IndexOfAny( new[] { '\n', '\r', '"' } ) < 0 )
				return text;
			return "\"" + text.Replace( "\"", "\"\"" ) + "\"";
		}

		#endregion

		#region Settings

		/// <summary>
		/// The user's settings of the table: title, included columns with their widths and
		/// justification, sort, width, page break, echo, member locations and extreme filter.
		/// </summary>
		internal XElement WriteSettings( XName name )
		{
			var e = new XElement( name,
				new XAttribute( "Title", Title ),
				new XAttribute( "SortColumn", mSortColumn ),
				new XAttribute( "SortOrder", SortOrder ),
				new XAttribute( "Width", mWidthType ),
				new XAttribute( "PageBreak", PageBreakBefore ),
				new XAttribute( "EchoInput", EchoInput ),
				new XAttribute( "Locations", MemberResultLocations ),
				new XElement( "Extremes",
					new XAttribute( "Only", ExtremeFilter.ExtremesOnly ),
					new XAttribute( "All", ExtremeFilter.ShowAllExtremes ),
					new XAttribute( "Scope", ExtremeFilter.ScopeType ),
					new XAttribute( "Rows", ExtremeFilter.IncludedRows ) ) );
			foreach( var column in mIncluded )
				e.Add( new XElement( "Column",
					new XAttribute( "Index", mColumns.IndexOf( column ) ),
					new XAttribute( "Fraction", column.TableFractionWidth.ToString( "R", CultureInfo.InvariantCulture ) ),
					new XAttribute( "Justification", column.Justification ) ) );
			return e;
		}

		/// <summary>
		/// A setting missing from the element keeps its present value.
		/// </summary>
		internal void ReadSettings( XElement e )
		{
			Title = (string)e.Attribute( "Title" ) ?? Title;
			SortOrder = Parse( e.Attribute( "SortOrder" ), SortOrder );
			mWidthType = Parse( e.Attribute( "Width" ), mWidthType );
			PageBreakBefore = (bool?)e.Attribute( "PageBreak" ) ?? PageBreakBefore;
			EchoInput = (bool?)e.Attribute( "EchoInput" ) ?? EchoInput;
			MemberResultLocations = (int?)e.Attribute( "Locations" ) ?? MemberResultLocations;
			var x = e.Element( "Extremes" );
			if( x != null )
				ExtremeFilter = new ExtremeFilter( (bool?)x.Attribute( "Only" ) ?? ExtremeFilter.ExtremesOnly,
					(bool?)x.Attribute( "All" ) ?? ExtremeFilter.ShowAllExtremes,
					Parse( x.Attribute( "Scope" ), ExtremeFilter.ScopeType ),
					Parse( x.Attribute( "Rows" ), ExtremeFilter.IncludedRows ) );
			var columns = e.Elements( "Column" ).ToList();
			if( columns.Count > 0 )
			{
				mIncluded.Clear();
				foreach( var c in columns )
				{
					int index = (int?)c.Attribute( "Index" ) ?? -1;
					if( index < 0 || index >= mColumns.Count || mIncluded.Contains( mColumns[index] ) )
						continue;
					var column = mColumns[index];
					column.TableFractionWidth = double.TryParse( (string)c.Attribute( "Fraction" ), NumberStyles.Float, CultureInfo.InvariantCulture, out double f ) ? f : column.TableFractionWidth;
					column.Justification = Parse( c.Attribute( "Justification" ), column.Justification );
					mIncluded.Add( column );
				}
			}
			mSortColumn = (int?)e.Attribute( "SortColumn" ) ?? mSortColumn;
			NeedsGeneration = true;
		}

		internal void CopySettings( ReportTable other ) => ReadSettings( other.WriteSettings( "Table" ) );

		static T Parse<T>( XAttribute a, T fallback ) where T : struct, Enum
		{
			return a != null && Enum.TryParse( a.Value, out T value ) ? value : fallback;
		}

		#endregion
	}
}
