using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Grids
{
	/// <summary>
	/// The drawing grids of the open project. A project starts with one visible grid at the
	/// pre-populated spacings; the grids are kept with the project's window layout.
	/// </summary>
	public class GridManager
	{
		const int VERSION = 1;

		public static readonly ColorPreference GridHighlightColorPreference = new ColorPreference( "Grid Highlight", IXRARIXColor.LightGray );
		public static readonly ColorPreference GridLineColorPreference = new ColorPreference( "Grid Line", IXRARIXColor.Green );

		readonly List<Grid> mGrids = new List<Grid>();

		GridManager()
		{
			Reset();
		}

		public static GridManager Manager { get; } = new GridManager();

		public IReadOnlyList<Grid> Grids => mGrids;

		/// <summary>
		/// Back to the single grid a new project starts with.
		/// </summary>
		public void Reset()
		{
			mGrids.Clear();
			mGrids.Add( new Grid( "Grid 1", PrePopulatedGrids.DefaultXSpacing.DoubleValue, PrePopulatedGrids.DefaultYSpacing.DoubleValue ) );
		}

		/// <summary>
		/// Adds a visible grid at the pre-populated spacings, named after the first free number.
		/// </summary>
		public Grid Add()
		{
			int number = mGrids.Count + 1;
			while( mGrids.Exists( g => g.Name == "Grid " + number ) )
				number++;
			var grid = new Grid( "Grid " + number, PrePopulatedGrids.DefaultXSpacing.DoubleValue, PrePopulatedGrids.DefaultYSpacing.DoubleValue );
			mGrids.Add( grid );
			return grid;
		}

		public void Remove( Grid grid ) => mGrids.Remove( grid );

		public void Write( BinaryWriter stream )
		{
			stream.Write( VERSION );
			stream.Write( mGrids.Count );
			foreach( var grid in mGrids )
				grid.Write( stream );
			stream.Write( VERSION );
		}

		public void Read( BinaryReader stream )
		{
			int version = stream.CheckVersion( nameof( GridManager ), VERSION );
			int count = stream.ReadInt32();
			mGrids.Clear();
			for( int i = 0; i < count; i++ )
				mGrids.Add( new Grid( stream ) );
			stream.DoubleCheckVersion( version );
		}
	}
}
