using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Annotations;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A report: its included tables in order, the table selected in it, a filter per object type
	/// and the service and result cases it is limited to. Added tables are copies, so a report
	/// never shares a table with another. Table titles are unique within a report, since tables
	/// are found by name. A report is kept as XML: in the style files, and as text in project
	/// files and undo steps.
	/// </summary>
	public abstract class BaseTextReport : ITextReport, IReadOnlyReport
	{
		public static readonly BoolPreference PrintLandscape = new BoolPreference( "Print Landscape", false, BoolPreference.Display.YesNo );
		public static readonly PhysicalPreference LeftMargin = new PhysicalPreference( "Left Margin", 0.5, ETUnit.LENGTH_SMALL_UNIT, 0.0, 4.0 );
		public static readonly PhysicalPreference RightMargin = new PhysicalPreference( "Right Margin", 0.5, ETUnit.LENGTH_SMALL_UNIT, 0.0, 4.0 );
		public static readonly PhysicalPreference TopMargin = new PhysicalPreference( "Top Margin", 0.5, ETUnit.LENGTH_SMALL_UNIT, 0.0, 4.0 );
		public static readonly PhysicalPreference BottomMargin = new PhysicalPreference( "Bottom Margin", 0.5, ETUnit.LENGTH_SMALL_UNIT, 0.0, 4.0 );

		public static readonly FontPreference PageTitleFont = new FontPreference( "Report Page Titles", new IXRARIXFont( "Arial", 14, IXRARIXFontStyle.Bold ), false );
		public static readonly FontPreference TableTitleFont = new FontPreference( "Report Table Titles", new IXRARIXFont( "Arial", 11, IXRARIXFontStyle.Bold ), false );
		public static readonly FontPreference TableTextFont = new FontPreference( "Report Table Text", new IXRARIXFont( "Arial", 9, IXRARIXFontStyle.Regular ), false );
		public static readonly FontPreference ExtremesFont = new FontPreference( "Report Extreme Values", new IXRARIXFont( "Arial", 9, IXRARIXFontStyle.Bold ), false );
		public static readonly FontPreference HeaderFont = new FontPreference( "Report Page Header", new IXRARIXFont( "Arial", 9, IXRARIXFontStyle.Regular ), false );
		public static readonly FontPreference FooterFont = new FontPreference( "Report Page Footer", new IXRARIXFont( "Arial", 8, IXRARIXFontStyle.Regular ), false );

		/// <summary>
		/// An image shown in the page header, such as a company logo; empty for none.
		/// </summary>
		public static readonly StringPreference CustomImageFilePath = new StringPreference( "Report Header Image", "" );
		public static readonly OptionPreference CustomImageAlignment = new OptionPreference( "Report Header Image Alignment", 0, JustificationNames );
		public static readonly PhysicalPreference HeaderHeight = new PhysicalPreference( "Report Header Height", 1.0, ETUnit.LENGTH_SMALL_UNIT, 0.0, 4.0 );

		/// <summary>
		/// The justification new text and number columns take; the options are the Justification
		/// names in order.
		/// </summary>
		public static readonly OptionPreference ColumnJustificationText = new OptionPreference( "Text Column Justification", (int)Justification.Left, JustificationNames );
		public static readonly OptionPreference ColumnJustificationPhysical = new OptionPreference( "Number Column Justification", (int)Justification.Right, JustificationNames );

		static string[] JustificationNames => Enum.GetNames( typeof( Justification ) );

		const int Version = 20240601;

		/// <summary>
		/// Tables of types the factory cannot make (graphics), by the key a report wrote for them,
		/// so that reading a report back, as undo does, can copy them again.
		/// </summary>
		static readonly Dictionary<string, ReportTable> sKeptTables = new Dictionary<string, ReportTable>();
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ReportTable, string> sKeys = new System.Runtime.CompilerServices.ConditionalWeakTable<ReportTable, string>();

		/// <summary>
		/// The filter of one object type: which objects show, and the names that match.
		/// </summary>
		protected class ModelFilter
		{
			public ModelObjectFilter FilterSetting { get; set; }

			public NameFilter NameFilter { get; } = new NameFilter();
		}

		protected readonly Dictionary<Type, ModelFilter> mFilters = new Dictionary<Type, ModelFilter>();
		protected readonly List<string> mServiceCaseNameFilter = new List<string>();
		protected readonly List<string> mResultCaseNameFilterList = new List<string>();

		readonly List<ReportTable> mIncluded = new List<ReportTable>();
		List<IReportTable> mAvailable;
		ReportTable mSelected;
		bool mTablesChanged;

		protected BaseTextReport( ReportStatus status )
		{
			Status = status;
			Name = "Unsaved";
		}

		public string Name { get; set; }

		public ReportStatus Status { get; }

		public bool IsCustomerStyle => Status == ReportStatus.CustomerStyle;

		#region Filters

		public ModelObjectFilter Filter<T>() => mFilters.TryGetValue( typeof( T ), out var f ) ? f.FilterSetting : ModelObjectFilter.ShowAll;

		public string NameFilterString<T>() => mFilters.TryGetValue( typeof( T ), out var f ) ? f.NameFilter.FilterString : "";

		public UnnamedObjectFilter UnnamedFilter<T>() => Filter<T>() == ModelObjectFilter.ShowSelected ? UnnamedObjectFilter.ShowSelected : UnnamedObjectFilter.ShowAll;

		/// <summary>
		/// The names of the type's filter; with none every name matches.
		/// </summary>
		protected NameFilter NameFilter<T>() => mFilters.TryGetValue( typeof( T ), out var f ) ? f.NameFilter : new NameFilter();

		public bool ContainsFilterableType( Type t ) => mFilters.ContainsKey( t );

		/// <summary>
		/// Any table may read a filter, so a change of one marks every included table for
		/// generation.
		/// </summary>
		public void SetFilter<T>( ModelObjectFilter filter )
		{
			FilterOf( typeof( T ) ).FilterSetting = filter;
			SetTablesDirty( null );
		}

		public void SetNameFilter<T>( string names )
		{
			FilterOf( typeof( T ) ).NameFilter.SetFilter( names );
			SetTablesDirty( null );
		}

		public void SetAllFilters( ModelObjectFilter filter )
		{
			foreach( var f in mFilters.Values )
				f.FilterSetting = filter;
			SetTablesDirty( null );
		}

		ModelFilter FilterOf( Type t )
		{
			if( !mFilters.TryGetValue( t, out var f ) )
				mFilters.Add( t, f = new ModelFilter() );
			return f;
		}

		public bool HasSelectionFilter => mFilters.Values.Any( f => f.FilterSetting == ModelObjectFilter.ShowSelected );

		public bool HasNamedFilter => mFilters.Values.Any( f => f.FilterSetting == ModelObjectFilter.ShowNameMatch );

		/// <summary>
		/// Objects of a type without a filter always show.
		/// </summary>
		public bool Show<T>( T obj ) where T : BaseData => Passes( typeof( T ), obj );

		bool Passes( Type t, IBaseData obj )
		{
			if( !mFilters.TryGetValue( t, out var f ) )
				return true;
			switch( f.FilterSetting )
			{
				case ModelObjectFilter.ShowSelected: return obj.IsSelected;
				case ModelObjectFilter.ShowNameMatch: return f.NameFilter.IsMatch( obj.Name );
				default: return true;
			}
		}

		/// <summary>
		/// The items that pass the filter of type T.
		/// </summary>
		protected IEnumerable<T> FilteredObjects<T>( IEnumerable<T> items ) where T : IBaseData => items.Where( i => Passes( typeof( T ), i ) ).ToList();

		/// <summary>
		/// The items whose related object passes the filter of type U; with that filter showing
		/// all, every item.
		/// </summary>
		protected IEnumerable<T> FilterByOther<T, U>( IEnumerable<T> items, Func<T, U> other ) where U : IBaseData
		{
			if( Filter<U>() == ModelObjectFilter.ShowAll )
				return items.ToList();
			return items.Where( i => other( i ) is U o && Passes( typeof( U ), o ) ).ToList();
		}

		/// <summary>
		/// Empty for all cases.
		/// </summary>
		public IReadOnlyList<string> ServiceCaseNameFilter
		{
			get => mServiceCaseNameFilter;
			set
			{
				var names = value?.ToList() ?? new List<string>();
				mServiceCaseNameFilter.Clear();
				mServiceCaseNameFilter.AddRange( names );
				SetTablesDirty( null );
			}
		}

		public IReadOnlyList<string> ResultCaseNameFilter
		{
			get => mResultCaseNameFilterList;
			set
			{
				var names = value?.ToList() ?? new List<string>();
				mResultCaseNameFilterList.Clear();
				mResultCaseNameFilterList.AddRange( names );
				SetTablesDirty( null );
			}
		}

		public bool ShowServiceCase( string name ) => mServiceCaseNameFilter.Count == 0 || mServiceCaseNameFilter.Contains( name );

		public bool ShowResultCase( string name ) => mResultCaseNameFilterList.Count == 0 || mResultCaseNameFilterList.Contains( name );

		public void SetSingleLoadCaseFilter( string name ) => ServiceCaseNameFilter = name == null ? null : new[] { name };

		public void SetSingleResultCaseFilter( string name ) => ResultCaseNameFilter = name == null ? null : new[] { name };

		#endregion

		#region Tables

		/// <summary>
		/// This report's own copy of every table the factory offers.
		/// </summary>
		public IReadOnlyList<IReportTable> AvailableTables => mAvailable ??= TableFactory.Instance.Tables.Select( t => (IReportTable)t.CloneDefault() ).Where( t => t != null ).ToList();

		public IReadOnlyList<IReportTable> IncludedTables => mIncluded;

		public IReportTable SelectedTable => mSelected;

		public bool NeedsGeneration => mTablesChanged || mIncluded.Any( t => t.NeedsGeneration );

		public bool HasSideBySideTables => mIncluded.Any( t => t.WidthType != TableWidthType.Full );

		/// <summary>
		/// Adds a copy of the table with its settings, before the included table at beforeTable
		/// or, with -1, at the end; a title already in the report gets a number. A table of the
		/// factory stands for the defaults, which a new table takes from the preferences of the
		/// moment. Null when the table cannot be copied.
		/// </summary>
		public ReportTable AddTable( IReportTable table, int beforeTable = -1 )
		{
			var added = table.CloneDefault();
			if( added == null )
				return null;
			if( table is ReportTable source && TableFactory.Find( source.GetType().FullName ) != source )
				added.CopySettings( source );
			added.Title = UniqueTitle( added.Title );
			if( beforeTable >= 0 && beforeTable < mIncluded.Count )
				mIncluded.Insert( beforeTable, added );
			else
				mIncluded.Add( added );
			mTablesChanged = true;
			return added;
		}

		string UniqueTitle( string title )
		{
			var titles = new HashSet<string>( AllTables().Select( t => t.Title ) );
			string unique = title;
			for( int n = 2; titles.Contains( unique ); n++ )
				unique = title + " (" + n + ")";
			return unique;
		}

		/// <summary>
		/// Removes an included table; when it held the selection, the table now in its place, or
		/// else the last one, is selected.
		/// </summary>
		public void RemoveTable( IReportTable table )
		{
			var included = mIncluded.FirstOrDefault( t => t == table ) ?? mIncluded.FirstOrDefault( t => t.GetFullName() == table.GetFullName() );
			if( included == null )
				return;
			int index = mIncluded.IndexOf( included );
			bool selected = mSelected != null && Contains( included, mSelected );
			mIncluded.Remove( included );
			if( selected )
				mSelected = mIncluded.Count == 0 ? null : mIncluded[Math.Min( index, mIncluded.Count - 1 )];
			mTablesChanged = true;
		}

		/// <summary>
		/// The included tables become those of the list, in its order; the others leave.
		/// </summary>
		public void RearrangeTables( IReadOnlyList<IReportTable> includedTables )
		{
			var order = includedTables.Select( t => mIncluded.FirstOrDefault( i => i == t ) ).Where( t => t != null ).Distinct().ToList();
			mIncluded.Clear();
			mIncluded.AddRange( order );
			if( mSelected != null && !mIncluded.Any( t => Contains( t, mSelected ) ) )
				mSelected = null;
			mTablesChanged = true;
		}

		/// <summary>
		/// Makes the given table the only one, as it is, selected and, if asked, generated.
		/// </summary>
		public void SetSingleTable( IReportTable table, bool generate )
		{
			var single = (ReportTable)table;
			mIncluded.Clear();
			mIncluded.Add( single );
			mSelected = single;
			mTablesChanged = true;
			if( generate )
				single.Generate( this );
		}

		/// <summary>
		/// An unknown name leaves no table selected.
		/// </summary>
		public void SetSelectedTable( string tableName ) => mSelected = FindTableOrSubTable( tableName ) as ReportTable;

		/// <summary>
		/// The included table or sub-table with that full name, else with that title.
		/// </summary>
		public IReportTable FindTableOrSubTable( string tableName )
		{
			var all = AllTables().ToList();
			return all.FirstOrDefault( t => t.GetFullName() == tableName ) ?? all.FirstOrDefault( t => t.Title == tableName );
		}

		/// <summary>
		/// Null when renamed, else why not.
		/// </summary>
		public string RenameActiveTable( string title )
		{
			if( mSelected == null )
				return "No table is selected.";
			if( string.IsNullOrWhiteSpace( title ) )
				return "A table title cannot be blank.";
			if( AllTables().Any( t => t != mSelected && t.Title == title ) )
				return "The report already has a table named '" + title + "'.";
			mSelected.Title = title;
			return null;
		}

		/// <summary>
		/// Marks the given tables, or with null every table, for generation; a sub-table marks the
		/// included table it belongs to.
		/// </summary>
		public void SetTablesDirty( IEnumerable<IReportTable> tables )
		{
			var list = tables?.ToList();
			foreach( var table in mIncluded )
			{
				if( list == null || list.Any( t => Contains( table, t ) ) )
					table.NeedsGeneration = true;
			}
		}

		/// <summary>
		/// Generates the tables that need it.
		/// </summary>
		public void GenerateReport()
		{
			foreach( var table in mIncluded.Where( t => t.NeedsGeneration ) )
				table.Generate( this );
			mTablesChanged = false;
		}

		/// <summary>
		/// The generated tables one after the other, an empty line between them; as in the report
		/// view, a table that made no rows is left out.
		/// </summary>
		public string AsDelimitedText( char delim )
		{
			GenerateReport();
			var text = new StringBuilder();
			foreach( var table in mIncluded.Where( t => t.HaveGeneratedRows ) )
			{
				text.Append( table.AsDelimitedText( this, delim ) );
				text.AppendLine();
			}
			return text.ToString();
		}

		IEnumerable<ReportTable> AllTables() => mIncluded.SelectMany( Family );

		static IEnumerable<ReportTable> Family( ReportTable table ) => table.SequenceOne().Concat( table.SubTables.OfType<ReportTable>().SelectMany( Family ) );

		/// <summary>
		/// True when the table is the included one or one of its sub-tables.
		/// </summary>
		static bool Contains( ReportTable included, IReportTable table )
		{
			for( var t = table; t != null; t = t.ParentTable )
				if( t == included )
					return true;
			return false;
		}

		#endregion

		#region Copy and persistence

		/// <summary>
		/// Takes the style's name, tables with their settings, selection, filters and cases.
		/// </summary>
		protected void CopyStyle( ITextReport style )
		{
			Name = style.Name;
			mIncluded.Clear();
			foreach( var table in style.IncludedTables )
				AddTable( table );
			ServiceCaseNameFilter = style.ServiceCaseNameFilter;
			ResultCaseNameFilter = style.ResultCaseNameFilter;
			if( style is BaseTextReport other )
			{
				foreach( var pair in other.mFilters )
				{
					var f = FilterOf( pair.Key );
					f.FilterSetting = pair.Value.FilterSetting;
					f.NameFilter.SetFilter( pair.Value.NameFilter.FilterString );
				}
			}
			mSelected = style.SelectedTable == null ? null : FindTableOrSubTable( style.SelectedTable.GetFullName() ) as ReportTable;
		}

		/// <summary>
		/// The report as a style element. Tables the factory cannot make are written only with
		/// keepOthers, by a key valid while the program runs.
		/// </summary>
		internal XElement WriteStyle( bool keepOthers )
		{
			var e = new XElement( "Report", new XAttribute( "Name", Name ?? "" ) );
			if( mSelected != null )
				e.Add( new XAttribute( "Selected", mSelected.GetFullName() ) );
			foreach( var pair in mFilters )
				e.Add( new XElement( "Filter", new XAttribute( "Type", pair.Key.FullName ),
					new XAttribute( "Setting", pair.Value.FilterSetting ), new XAttribute( "Names", pair.Value.NameFilter.FilterString ) ) );
			foreach( var name in mServiceCaseNameFilter )
				e.Add( new XElement( "ServiceCase", new XAttribute( "Name", name ) ) );
			foreach( var name in mResultCaseNameFilterList )
				e.Add( new XElement( "ResultCase", new XAttribute( "Name", name ) ) );
			foreach( var table in mIncluded )
			{
				bool made = TableFactory.Find( table.GetType().FullName ) != null;
				if( !made && !keepOthers )
					continue;
				var t = table.WriteSettings( "Table" );
				t.Add( new XAttribute( "Type", table.GetType().FullName ) );
				if( !made )
					t.Add( new XAttribute( "Key", Keep( table ) ) );
				e.Add( t );
			}
			return e;
		}

		static string Keep( ReportTable table )
		{
			lock( sKeptTables )
			{
				if( !sKeys.TryGetValue( table, out var key ) )
				{
					key = Guid.NewGuid().ToString( "N" );
					sKeys.Add( table, key );
					sKeptTables.Add( key, table );
				}
				return key;
			}
		}

		/// <summary>
		/// Replaces the name, tables, filters and cases by those of a style element. Tables of
		/// types the factory does not know are left out, as are filters of unknown types.
		/// </summary>
		public void ReadStyle( XElement style )
		{
			Name = (string)style.Attribute( "Name" ) ?? Name;
			mIncluded.Clear();
			foreach( var e in style.Elements( "Table" ) )
			{
				ReportTable kept = null;
				string key = (string)e.Attribute( "Key" );
				if( key != null )
					lock( sKeptTables )
						sKeptTables.TryGetValue( key, out kept );
				var table = kept?.CloneDefault() ?? TableFactory.Find( (string)e.Attribute( "Type" ) )?.CloneDefault();
				if( table == null )
					continue;
				table.ReadSettings( e );
				mIncluded.Add( table );
			}
			foreach( var e in style.Elements( "Filter" ) )
			{
				var type = FindType( (string)e.Attribute( "Type" ) );
				if( type == null )
					continue;
				var f = FilterOf( type );
				f.FilterSetting = Enum.TryParse( (string)e.Attribute( "Setting" ), out ModelObjectFilter setting ) ? setting : ModelObjectFilter.ShowAll;
				f.NameFilter.SetFilter( (string)e.Attribute( "Names" ) ?? "" );
			}
			ServiceCaseNameFilter = style.Elements( "ServiceCase" ).Select( e => (string)e.Attribute( "Name" ) ).Where( n => n != null ).ToList();
			ResultCaseNameFilter = style.Elements( "ResultCase" ).Select( e => (string)e.Attribute( "Name" ) ).Where( n => n != null ).ToList();
			string selected = (string)style.Attribute( "Selected" );
			mSelected = selected == null ? null : FindTableOrSubTable( selected ) as ReportTable;
			mTablesChanged = true;
		}

		Type FindType( string name )
		{
			if( name == null )
				return null;
			return mFilters.Keys.FirstOrDefault( t => t.FullName == name )
				?? AppDomain.CurrentDomain.GetAssemblies().Select( a => a.GetType( name, false ) ).FirstOrDefault( t => t != null );
		}

		public void Write( BinaryWriter stream )
		{
			stream.Write( Version );
			stream.Write( WriteStyle( true ).ToString( SaveOptions.DisableFormatting ) );
			stream.Write( Version );
		}

		public void Read( BinaryReader stream )
		{
			int version = stream.CheckVersion( "Report", Version );
			ReadStyle( XElement.Parse( stream.ReadString() ) );
			stream.DoubleCheckVersion( version );
		}

		#endregion
	}
}
