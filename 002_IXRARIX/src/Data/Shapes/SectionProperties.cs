using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Section properties about centroidal axes parallel to x and y, with the distances from the
	/// centroid to the extreme fibres on each side. FromPolygons integrates outline and hole
	/// polygons (x, y pairs); plastic moduli are taken about the equal-area axes.
	/// </summary>
	public sealed class SectionProperties
	{
		public double Area { get; init; }
		public double Ix { get; init; }
		public double Iy { get; init; }
		public double Ixy { get; init; }
		public double Zx { get; init; }
		public double Zy { get; init; }
		public double? J { get; init; }
		public double? Cw { get; init; }
		public double Left { get; init; }
		public double Right { get; init; }
		public double Bottom { get; init; }
		public double Top { get; init; }

		public static SectionProperties FromPolygons( IEnumerable<IReadOnlyList<(double X, double Y)>> outlines,
			IEnumerable<IReadOnlyList<(double X, double Y)>> holes, double? j, double? cw )
		{
			var parts = outlines.Select( p => (Points: p, Sign: 1.0) ).Concat( holes.Select( p => (Points: p, Sign: -1.0) ) ).ToList();
			var total = Sum( parts.Select( p => (Integrals.Of( p.Points ), p.Sign) ) );
			double xc = total.Sx / total.A;
			double yc = total.Sy / total.A;
			var outlinePoints = parts.Where( p => p.Sign > 0 ).SelectMany( p => p.Points ).ToList();
			var flipped = parts.Select( p => (Points: (IReadOnlyList<(double X, double Y)>)p.Points.Select( q => (q.Y, q.X) ).ToList(), p.Sign) ).ToList();
			return new SectionProperties
			{
				Area = total.A,
				Ix = total.Ixx - total.A * yc * yc,
				Iy = total.Iyy - total.A * xc * xc,
				Ixy = total.Ixy - total.A * xc * yc,
				Zx = PlasticModulus( parts, total.A ),
				Zy = PlasticModulus( flipped, total.A ),
				J = j,
				Cw = cw,
				Left = xc - outlinePoints.Min( p => p.X ),
				Right = outlinePoints.Max( p => p.X ) - xc,
				Bottom = yc - outlinePoints.Min( p => p.Y ),
				Top = outlinePoints.Max( p => p.Y ) - yc,
			};
		}

		/// <summary>
		/// First moment of the area on each side of the horizontal axis that halves the area.
		/// </summary>
		static double PlasticModulus( List<(IReadOnlyList<(double X, double Y)> Points, double Sign)> parts, double area )
		{
			double low = parts.Min( p => p.Points.Min( q => q.Y ) );
			double high = parts.Max( p => p.Points.Max( q => q.Y ) );
			Integrals Below( double y ) => Sum( parts.Select( p => (Integrals.Of( ClipBelow( p.Points, y ) ), p.Sign) ) );
			for( int i = 0; i < 100 && high - low > 1e-12 * (1 + Math.Abs( high )); i++ )
			{
				double mid = (low + high) / 2;
				if( Below( mid ).A < area / 2 )
					low = mid;
				else
					high = mid;
			}
			double axis = (low + high) / 2;
			var below = Below( axis );
			var all = Sum( parts.Select( p => (Integrals.Of( p.Points ), p.Sign) ) );
			double aboveA = all.A - below.A;
			double aboveS = all.Sy - below.Sy;
			return (aboveS - aboveA * axis) + (below.A * axis - below.Sy);
		}

		/// <summary>
		/// The part of a polygon on or below the line y = level.
		/// </summary>
		static List<(double X, double Y)> ClipBelow( IReadOnlyList<(double X, double Y)> points, double level )
		{
			var result = new List<(double X, double Y)>();
			for( int i = 0; i < points.Count; i++ )
			{
				var a = points[i];
				var b = points[(i + 1) % points.Count];
				bool aIn = a.Y <= level;
				bool bIn = b.Y <= level;
				if( aIn )
					result.Add( a );
				if( aIn != bIn )
				{
					double t = (level - a.Y) / (b.Y - a.Y);
					result.Add( (a.X + t * (b.X - a.X), level) );
				}
			}
			return result;
		}

		static Integrals Sum( IEnumerable<(Integrals Value, double Sign)> parts )
		{
			var s = new Integrals();
			foreach( var (v, sign) in parts )
			{
				s.A += sign * v.A;
				s.Sx += sign * v.Sx;
				s.Sy += sign * v.Sy;
				s.Ixx += sign * v.Ixx;
				s.Iyy += sign * v.Iyy;
				s.Ixy += sign * v.Ixy;
			}
			return s;
		}

		/// <summary>
		/// Area integrals of a polygon about the origin: A, Sx = ∫x, Sy = ∫y, Ixx = ∫y², Iyy = ∫x²,
		/// Ixy = ∫xy; taken positive whichever way the polygon runs.
		/// </summary>
		class Integrals
		{
			public double A, Sx, Sy, Ixx, Iyy, Ixy;

			public static Integrals Of( IReadOnlyList<(double X, double Y)> p )
			{
				var r = new Integrals();
				for( int i = 0; i < p.Count; i++ )
				{
					var (x0, y0) = p[i];
					var (x1, y1) = p[(i + 1) % p.Count];
					double c = x0 * y1 - x1 * y0;
					r.A += c / 2;
					r.Sx += (x0 + x1) * c / 6;
					r.Sy += (y0 + y1) * c / 6;
					r.Ixx += (y0 * y0 + y0 * y1 + y1 * y1) * c / 12;
					r.Iyy += (x0 * x0 + x0 * x1 + x1 * x1) * c / 12;
					r.Ixy += (x0 * y1 + 2 * x0 * y0 + 2 * x1 * y1 + x1 * y0) * c / 24;
				}
				if( r.A < 0 )
				{
					r.A = -r.A;
					r.Sx = -r.Sx;
					r.Sy = -r.Sy;
					r.Ixx = -r.Ixx;
					r.Iyy = -r.Iyy;
					r.Ixy = -r.Ixy;
				}
				return r;
			}
		}
	}
}
