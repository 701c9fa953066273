using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.UI
{
	/// <summary>
	/// The column lines of a project: a Y line at each distinct X and an X line at each distinct Y
	/// of the supports, spanning the extent of the model, plus the lines the user placed. Y lines
	/// are numbered 1, 2, ... and X lines lettered A, B, ... Z, AA, ... from the lower coordinate.
	/// The lines divide the extent into boxes, which design uses to group plates.
	/// </summary>
	public class ColumnLines : BaseData
	{
		const int VERSION = 20171003;

		readonly List<ColumnLineXY> mLines = new List<ColumnLineXY>();
		ColumnLineXY mSelected;

		public ColumnLines()
			: base( "Column Lines" )
		{
		}

		public ColumnLines( ColumnLines toCopy )
			: base( toCopy )
		{
			CopyLines( toCopy );
		}

		public ColumnLines( IEnumerable<IPoint3D> corners, IEnumerable<IPoint3D> others, IEnumerable<ILine3D> gradeBeams )
			: this()
		{
			UpdateGridLines( corners, others, gradeBeams );
		}

		internal bool HasExtent { get; private set; }
		internal double MinX { get; private set; }
		internal double MinY { get; private set; }
		internal double MaxX { get; private set; }
		internal double MaxY { get; private set; }

		/// <summary>
		/// A copy of the list, so callers may change it.
		/// </summary>
		public List<ColumnLineXY> GridLines => new List<ColumnLineXY>( mLines );

		public int HorizontalLineCount => mLines.Count( l => l.Direction == ColumnLineXY.ETGridLineXYDir.X );
		public int VerticalLineCount => mLines.Count( l => l.Direction == ColumnLineXY.ETGridLineXYDir.Y );

		public ColumnLineXY SelectedGridLine => mSelected;
		public bool GridLineSelected => IsSelected && mSelected != null;

		public void SelectGridLine( ColumnLineXY line )
		{
			mSelected = mLines.FirstOrDefault( l => l == line ) ?? mLines.FirstOrDefault( l => l.SamePlace( line ) );
		}

		public override void PrivateProjectSelect( SelectAction action )
		{
			base.PrivateProjectSelect( action );
			if( !IsSelected )
				mSelected = null;
		}

		public void DeleteSelectedGridLine()
		{
			mLines.Remove( mSelected );
			mSelected = null;
		}

		/// <summary>
		/// Replaces the generated lines by lines through the supports (others). The extent covers
		/// the slab corners, the supports and the grade beam ends; every line is stretched across
		/// it. Lines the user modified stay, and a support on one of them adds no line.
		/// </summary>
		public void UpdateGridLines( IEnumerable<IPoint3D> corners, IEnumerable<IPoint3D> others, IEnumerable<ILine3D> gradeBeams )
		{
			var supports = others.ToList();
			var all = corners.Concat( supports ).Concat( gradeBeams.SelectMany( b => new[] { b.StartPoint, b.EndPoint } ) ).ToList();
			HasExtent = all.Count > 0;
			if( HasExtent )
			{
				MinX = all.Min( p => p.X );
				MaxX = all.Max( p => p.X );
				MinY = all.Min( p => p.Y );
				MaxY = all.Max( p => p.Y );
			}
			mLines.RemoveAll( l => !l.UserModified );
			if( mSelected != null && !mLines.Contains( mSelected ) )
				mSelected = null;
			AddGenerated( ColumnLineXY.ETGridLineXYDir.Y, supports.Select( p => p.X ), i => i.ToString() );
			AddGenerated( ColumnLineXY.ETGridLineXYDir.X, supports.Select( p => p.Y ), Letters );
			foreach( var line in mLines )
				Stretch( line );
		}

		void AddGenerated( ColumnLineXY.ETGridLineXYDir direction, IEnumerable<double> positions, Func<int, string> label )
		{
			int next = 1;
			foreach( var position in Distinct( positions ) )
			{
				if( mLines.Any( l => l.Direction == direction && DoubleUtility.Equals( l.Position, position ) ) )
					continue;
				while( mLines.Any( l => l.Label == label( next ) ) )
					next++;
				var point = direction == ColumnLineXY.ETGridLineXYDir.X ? new Point3D( 0, position ) : new Point3D( position, 0 );
				mLines.Add( new ColumnLineXY( point, 0, direction, label( next++ ), this ) );
			}
		}

		static IEnumerable<double> Distinct( IEnumerable<double> values )
		{
			double? last = null;
			foreach( var v in values.OrderBy( v => v ) )
			{
				if( last == null || !DoubleUtility.Equals( v, last.Value ) )
					yield return v;
				last = v;
			}
		}

		/// <summary>
		/// 1 is "A", 26 "Z", 27 "AA".
		/// </summary>
		static string Letters( int n )
		{
			string name = "";
			for( ; n > 0; n = (n - 1) / 26 )
				name = (char)('A' + (n - 1) % 26) + name;
			return name;
		}

		void Stretch( ColumnLineXY line )
		{
			if( HasExtent )
			{
				if( line.Direction == ColumnLineXY.ETGridLineXYDir.X )
					line.SetSpan( MinX, MaxX, line.Position );
				else
					line.SetSpan( MinY, MaxY, line.Position );
			}
		}

		/// <summary>
		/// Adds a line the user placed at the fixed coordinate position.
		/// </summary>
		public void AddGridLineAt( double position, ColumnLineXY.ETGridLineXYDir direction, string label )
		{
			var point = direction == ColumnLineXY.ETGridLineXYDir.X ? new Point3D( MinX, position ) : new Point3D( position, MinY );
			mLines.Add( new ColumnLineXY( point, 120, direction, label, this ) { UserModified = true } );
		}

		/// <summary>
		/// Null when every line has its own name and position.
		/// </summary>
		public string Check()
		{
			for( int i = 0; i < mLines.Count; i++ )
			{
				var error = mLines[i].IsValid( mLines.Skip( i + 1 ) );
				if( error != null )
					return error;
			}
			return null;
		}

		public override string IsValid() => Check();

		#region Boxes

		IReadOnlyList<(double Value, string Label)> Bounds( ColumnLineXY.ETGridLineXYDir direction, double min, double max )
		{
			var inside = mLines.Where( l => l.Direction == direction && l.Position > min && l.Position < max )
				.OrderBy( l => l.Position ).Select( l => (l.Position, l.Label) );
			return inside.Prepend( (min, "Edge") ).Append( (max, "Edge") ).ToList();
		}

		/// <summary>
		/// The boxes between neighbouring lines and the edges of the extent that the lines span.
		/// </summary>
		IEnumerable<(string Name, double X0, double Y0, double X1, double Y1)> Boxes()
		{
			if( mLines.Count == 0 )
				yield break;
			var ends = mLines.SelectMany( l => new[] { l.StartPos, l.EndPos } ).ToList();
			var xs = Bounds( ColumnLineXY.ETGridLineXYDir.Y, ends.Min( p => p.X ), ends.Max( p => p.X ) );
			var ys = Bounds( ColumnLineXY.ETGridLineXYDir.X, ends.Min( p => p.Y ), ends.Max( p => p.Y ) );
			for( int i = 0; i + 1 < xs.Count; i++ )
			{
				for( int j = 0; j + 1 < ys.Count; j++ )
				{
					if( xs[i + 1].Value > xs[i].Value && ys[j + 1].Value > ys[j].Value )
						yield return (xs[i].Label + "-" + xs[i + 1].Label + "/" + ys[j].Label + "-" + ys[j + 1].Label,
							xs[i].Value, ys[j].Value, xs[i + 1].Value, ys[j + 1].Value);
				}
			}
		}

		static Polygon3D Rectangle( double x0, double y0, double x1, double y1 )
			=> new Polygon3D( new IPoint3D[] { new Point3D( x0, y0 ), new Point3D( x1, y0 ), new Point3D( x1, y1 ), new Point3D( x0, y1 ) } );

		/// <summary>
		/// Each box as a rectangle, named by the lines around it, as "1-2/A-B".
		/// </summary>
		public IEnumerable<Tuple<string, IPolygon3D>> NamedBoxes()
			=> Boxes().Select( b => Tuple.Create( b.Name, (IPolygon3D)Rectangle( b.X0, b.Y0, b.X1, b.Y1 ) ) ).ToList();

		/// <summary>
		/// The boxes that overlap the bounding rectangle of the polygon.
		/// </summary>
		public IEnumerable<Polygon3D> IntersectingBoxes( IPolygon3D polygon )
		{
			var pts = polygon.CornerPoints.ToList();
			double x0 = pts.Min( p => p.X ), x1 = pts.Max( p => p.X ), y0 = pts.Min( p => p.Y ), y1 = pts.Max( p => p.Y );
			return Boxes().Where( b => b.X0 < x1 && b.X1 > x0 && b.Y0 < y1 && b.Y1 > y0 )
				.Select( b => Rectangle( b.X0, b.Y0, b.X1, b.Y1 ) ).ToList();
		}

		/// <summary>
		/// The box holding the point as a rectangle from its lower left corner; a point outside the
		/// extent is taken to the nearest box, and without lines every point is in the same empty
		/// box at the origin.
		/// </summary>
		public Polygon3D BoundingBox( IPoint3D point )
		{
			var boxes = Boxes().ToList();
			if( boxes.Count == 0 )
				return Rectangle( 0, 0, 0, 0 );
			double Distance( double v, double lo, double hi ) => v < lo ? lo - v : v > hi ? v - hi : 0;
			var box = boxes.OrderBy( b => Distance( point.X, b.X0, b.X1 ) + Distance( point.Y, b.Y0, b.Y1 ) ).First();
			return Rectangle( box.X0, box.Y0, box.X1, box.Y1 );
		}

		#endregion

		public override void PrivateProjectAssignment( IBaseData data )
		{
			base.PrivateProjectAssignment( data );
			CopyLines( (ColumnLines)data );
		}

		void CopyLines( ColumnLines from )
		{
			mLines.Clear();
			mLines.AddRange( from.mLines.Select( l => l.clone() ) );
			int selected = from.mLines.IndexOf( from.mSelected );
			mSelected = selected >= 0 ? mLines[selected] : null;
			HasExtent = from.HasExtent;
			MinX = from.MinX;
			MinY = from.MinY;
			MaxX = from.MaxX;
			MaxY = from.MaxY;
		}

		#region Binary file

		public override void Write( BinaryWriter stream )
		{
			stream.Write( VERSION );
			base.Write( stream );
			stream.Write( HasExtent );
			stream.Write( MinX );
			stream.Write( MinY );
			stream.Write( MaxX );
			stream.Write( MaxY );
			stream.Write( mLines.Count );
			foreach( var line in mLines )
			{
				stream.Write( (int)line.Direction );
				stream.Write( line.Label ?? "" );
				stream.Write( line.UserModified );
				stream.Write( line.StartPos.X );
				stream.Write( line.StartPos.Y );
				stream.Write( line.EndPos.X );
				stream.Write( line.EndPos.Y );
			}
			stream.Write( VERSION );
		}

		public override void Read( BinaryReader stream, IReadReference project )
		{
			int version = ReadFile.CheckVersion( stream, "ColumnLines", VERSION );
			base.Read( stream, project );
			HasExtent = stream.ReadBoolean();
			MinX = stream.ReadDouble();
			MinY = stream.ReadDouble();
			MaxX = stream.ReadDouble();
			MaxY = stream.ReadDouble();
			mLines.Clear();
			mSelected = null;
			int count = stream.ReadInt32();
			for( int i = 0; i < count; i++ )
			{
				var direction = (ColumnLineXY.ETGridLineXYDir)stream.ReadInt32();
				var label = stream.ReadString();
				bool userModified = stream.ReadBoolean();
				var start = new Point3D( stream.ReadDouble(), stream.ReadDouble() );
				var end = new Point3D( stream.ReadDouble(), stream.ReadDouble() );
				var line = new ColumnLineXY( start, 0, direction, label, null ) { UserModified = userModified, EndPos = end };
				mLines.Add( line );
			}
			ReadFile.DoubleCheckVersion( stream, version );
		}

		#endregion
	}
}
