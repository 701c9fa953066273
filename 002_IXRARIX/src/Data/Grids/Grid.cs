/*
 * Holds the settings of one drawing grid and stores them as a versioned binary record. Attributes
 * on its properties set how each shows as an editable row in a property grid. The reading
 * constructor must take the fields in the order Write puts them: version, name, visibility, X and
 * Y origin, X and Y spacing, then the version again.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Grids
{
	/// <summary>
	/// A drawing grid in the XY plane: lines through the origin at the given spacings, to which
	/// graphic input snaps while it is visible. Each grid is its own category in the grid
	/// inspector.
	/// </summary>
	public class Grid : UIObject
	{
		const int VERSION = 1;

		public Grid( string name, double xSpacing, double ySpacing )
		{
			Name = name;
			IsVisible = true;
			XSpacing = xSpacing;
			YSpacing = ySpacing;
		}

		public Grid( BinaryReader stream )
		{
			// Write puts the version both before and after the fields. The reads here must match
			// Write's field order and count, or the trailing version is read from the wrong place.
			int version = stream.CheckVersion( nameof( Grid ), VERSION );
			Name = stream.ReadString();
			IsVisible = stream.ReadBoolean();
			XOrigin = stream.ReadDouble();
			YOrigin = stream.ReadDouble();
			XSpacing = stream.ReadDouble();
			YSpacing = stream.ReadDouble();
			stream.DoubleCheckVersion( version );
		}

		public void Write( BinaryWriter stream )
		{
			stream.Write( VERSION );
			stream.Write( Name );
			stream.Write( IsVisible );
			stream.Write( XOrigin );
			stream.Write( YOrigin );
			stream.Write( XSpacing );
			stream.Write( YSpacing );
			stream.Write( VERSION );
		}

		/// <summary>
		/// The name is hidden as a row because it already names this grid's category.
		/// </summary>
		[Browsable( false )]
		public string Name { get; set; }

		[DisplayName( "Visible" )]
		[BooleanText( "Yes", "No" )]
		[Description( "Show the grid and snap to its points." )]
		public bool IsVisible { get; set; }

		[DisplayName( "Origin X" )]
		[Description( "X coordinate of a point the grid lines pass through." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE )]
		public double XOrigin { get; set; }

		[DisplayName( "Origin Y" )]
		[Description( "Y coordinate of a point the grid lines pass through." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE )]
		public double YOrigin { get; set; }

		[DisplayName( "Spacing X" )]
		[Description( "Distance between the grid lines parallel to Y." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double XSpacing { get; set; }

		[DisplayName( "Spacing Y" )]
		[Description( "Distance between the grid lines parallel to X." )]
		[Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
		public double YSpacing { get; set; }

		/// <summary>
		/// Every property returns the grid's name, so all of this grid's rows fall under one
		/// category.
		/// </summary>
		public override string Category( string propertyName ) => Name;
	}
}
