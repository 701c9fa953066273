using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.UI
{
	/// <summary>
	/// One column line. An X line runs along x at a fixed Y, a Y line along y at a fixed X.
	/// Lines the user added, moved or renamed are UserModified and survive the regeneration of
	/// the others.
	/// </summary>
	public class ColumnLineXY
	{
		public enum ETGridLineXYDir
		{
			X,
			Y
		}

		/// <summary>
		/// The line passes through point and spans the parent's extent, or runs length from point
		/// when the parent has none.
		/// </summary>
		public ColumnLineXY( IPoint3D point, double length, ETGridLineXYDir direction, string label, ColumnLines parent )
		{
			Direction = direction;
			Label = label;
			double start = direction == ETGridLineXYDir.X ? point.X : point.Y;
			double end = start + length;
			if( parent != null && parent.HasExtent )
			{
				start = direction == ETGridLineXYDir.X ? parent.MinX : parent.MinY;
				end = direction == ETGridLineXYDir.X ? parent.MaxX : parent.MaxY;
			}
			SetSpan( start, end, direction == ETGridLineXYDir.X ? point.Y : point.X );
		}

		ColumnLineXY( ColumnLineXY toCopy )
		{
			Direction = toCopy.Direction;
			Label = toCopy.Label;
			UserModified = toCopy.UserModified;
			StartPos = toCopy.StartPos;
			EndPos = toCopy.EndPos;
		}

		public ETGridLineXYDir Direction { get; }
		public string Label { get; set; }
		public bool UserModified { get; set; }
		public IPoint3D StartPos { get; set; }
		public IPoint3D EndPos { get; set; }

		public double X => StartPos.X;
		public double Y => StartPos.Y;

		/// <summary>
		/// The fixed coordinate: Y of an X line, X of a Y line.
		/// </summary>
		public double Position => Direction == ETGridLineXYDir.X ? Y : X;

		public ColumnLineXY clone() => new ColumnLineXY( this );

		internal void SetSpan( double start, double end, double position )
		{
			StartPos = Direction == ETGridLineXYDir.X ? new Point3D( start, position ) : new Point3D( position, start );
			EndPos = Direction == ETGridLineXYDir.X ? new Point3D( end, position ) : new Point3D( position, end );
		}

		internal bool SamePlace( ColumnLineXY other ) => other.Direction == Direction && DoubleUtility.Equals( other.Position, Position );

		/// <summary>
		/// Null when the line can join the others, otherwise why not.
		/// </summary>
		public string IsValid( IEnumerable<ColumnLineXY> others )
		{
			if( string.IsNullOrWhiteSpace( Label ) )
				return "A column line needs a name.";
			if( others.Any( SamePlace ) )
				return "A column line is already at this position.";
			if( others.Any( o => NameComparer.AreEqual( o.Label, Label, true ) ) )
				return "Column line names must be unique.";
			return null;
		}

		public override string ToString() => Label;
	}
}
