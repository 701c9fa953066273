using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// What every section here shares: the derived properties follow from the centroidal ones a
	/// shape computes, and the drawing geometry is the shape's outlines and holes centred on the
	/// centroid. Each section is symmetric about at least one axis, so x and y are principal axes
	/// (I1 is the larger of Ix and Iy) and the shear centre is taken at the centroid.
	/// </summary>
	public abstract class SectionBase : ISection, ICrossSectionProperties, IShapeGeometry
	{
		SectionProperties mProperties;

		protected abstract SectionProperties Calculate();

		/// <summary>
		/// Outline and hole polygons as x, y points about the centroid.
		/// </summary>
		protected abstract IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints { get; }
		protected virtual IReadOnlyList<IReadOnlyList<(double X, double Y)>> HolePoints => Array.Empty<IReadOnlyList<(double X, double Y)>>();

		SectionProperties P => mProperties ??= Calculate();

		/// <summary>
		/// Shapes whose dimensions change call this so the properties are computed again.
		/// </summary>
		protected void Invalidate() => mProperties = null;

		public abstract string Name { get; }
		public abstract ShapeSource Source { get; }
		public abstract string SectionName { get; }
		public abstract bool IsSameShape( ISection shape );
		public abstract ISection CloneIfMutable();
		public IShapeGeometry DrawingGeometry => this;

		bool MajorIsY => P.Iy > P.Ix;

		public double Area => P.Area;
		public double Ix => P.Ix;
		public double Iy => P.Iy;
		public double Ixy => P.Ixy;
		public double Ip => P.Ix + P.Iy;
		public double I1 => Math.Max( P.Ix, P.Iy );
		public double I2 => Math.Min( P.Ix, P.Iy );
		public double? J => P.J;
		public double? Cw => P.Cw;
		public double PrincipalAngle => MajorIsY ? Math.PI / 2 : 0.0;

		public double SxPlus => P.Ix / P.Top;
		public double SxMinus => P.Ix / P.Bottom;
		public double SyPlus => P.Iy / P.Right;
		public double SyMinus => P.Iy / P.Left;

		/// <summary>
		/// With the 1 axis along y, the positive 2 direction is -x.
		/// </summary>
		public double S1Plus => MajorIsY ? P.Iy / P.Left : SxPlus;
		public double S1Minus => MajorIsY ? P.Iy / P.Right : SxMinus;
		public double S2Plus => MajorIsY ? SxPlus : SyPlus;
		public double S2Minus => MajorIsY ? SxMinus : SyMinus;

		public double Zx => P.Zx;
		public double Zy => P.Zy;

		/// <summary>
		/// Shear deformation is ignored.
		/// </summary>
		public double ShearArea1 => 0.0;
		public double ShearArea2 => 0.0;

		public double? ShearCenterX => 0.0;
		public double? ShearCenterY => 0.0;
		public IPoint3D PrincipalShearCenter => new Point3D( 0, 0 );

		public double Rx => Math.Sqrt( P.Ix / P.Area );
		public double Ry => Math.Sqrt( P.Iy / P.Area );
		public double R1 => Math.Sqrt( I1 / P.Area );
		public double R2 => Math.Sqrt( I2 / P.Area );
		public double? Ro => Math.Sqrt( Ip / P.Area );
		public double? H => 1.0;

		public double CentroidX => P.Left;
		public double CentroidY => P.Bottom;

		public double Depth => P.Bottom + P.Top;
		public double Width => P.Left + P.Right;

		#region Geometry

		public int Outlines => OutlinePoints.Count;
		public int Holes => HolePoints.Count;

		public IPolygon3D OutlinePolygon( int partNumber ) => ToPolygon( OutlinePoints[partNumber] );
		public IPolygon3D HolePolygon( int partNumber ) => ToPolygon( HolePoints[partNumber] );

		public IEnumerable<IArc2D> Outline( int partNumber ) => ToArcs( OutlinePoints[partNumber] );
		public IEnumerable<IArc2D> Hole( int partNumber ) => ToArcs( HolePoints[partNumber] );

		public IEnumerable<IPolygon3D> AllPolygons()
			=> OutlinePoints.Concat( HolePoints ).Select( ToPolygon );

		static IPolygon3D ToPolygon( IReadOnlyList<(double X, double Y)> points )
			=> new Polygon3D( points.Select( p => (IPoint3D)new Point3D( p.X, p.Y ) ) );

		static IEnumerable<IArc2D> ToArcs( IReadOnlyList<(double X, double Y)> points )
			=> points.Select( ( p, i ) => (IArc2D)new ShapeEdge( new Point3D( p.X, p.Y ), new Point3D( points[(i + 1) % points.Count].X, points[(i + 1) % points.Count].Y ) ) );

		#endregion

		public override string ToString() => SectionName;
	}
}
