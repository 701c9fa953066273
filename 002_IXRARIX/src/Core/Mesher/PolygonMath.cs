using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// Plan (X, Y) polygon arithmetic for the mesher. Unions, intersections and differences go to
	/// Clipper2.
	/// </summary>
	internal static class PolygonMath
	{
		/// <summary>
		/// Decimal places Clipper2 keeps.
		/// </summary>
		private const int PRECISION = 6;

		public static PathD ToPath(IPolygon3D polygon) => new PathD(polygon.CornerPoints.Select(p => new PointD(p.X, p.Y)));

		public static PathsD ToPaths(IEnumerable<IPolygon3D> polygons) => new PathsD(polygons.Select(ToPath));

		public static Polygon3D ToPolygon(PathD path, double z) => new Polygon3D(path.Select(p => (IPoint3D)new Point3D(p.x, p.y, z)).ToList());

		/// <summary>
		/// Positive for counter-clockwise corners.
		/// </summary>
		public static double SignedArea(IEnumerable<IPoint3D> corners)
		{
			var points = corners.ToList();
			var area = 0.0;
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
				area += points[j].X * points[i].Y - points[i].X * points[j].Y;
			return area / 2;
		}

		/// <summary>
		/// Whether (x, y) is inside the ring; within the tolerance of an edge it is on the boundary.
		/// </summary>
		public static HitDetails Locate(IReadOnlyList<IPoint3D> ring, double x, double y, double tolerance)
		{
			var inside = false;
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
			{
				var a = ring[i];
				var b = ring[j];
				if (DistanceToSegment(x, y, a, b) <= tolerance)
					return HitDetails.OnBoundary;
				if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside ? HitDetails.Inside : HitDetails.Outside;
		}

		private static double DistanceToSegment(double x, double y, IPoint3D a, IPoint3D b)
		{
			double dx = b.X - a.X, dy = b.Y - a.Y;
			var length2 = dx * dx + dy * dy;
			var t = length2 > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / length2)) : 0;
			double ex = a.X + t * dx - x, ey = a.Y + t * dy - y;
			return Math.Sqrt(ex * ex + ey * ey);
		}

		public static PathsD Union(PathsD paths) => Clipper.Union(paths, new PathsD(), FillRule.NonZero, PRECISION);

		public static PathsD Intersect(PathsD subject, PathsD clip) => Clipper.Intersect(subject, clip, FillRule.NonZero, PRECISION);

		public static PathsD Difference(PathsD subject, PathsD clip) => Clipper.Difference(subject, clip, FillRule.NonZero, PRECISION);

		public static double Area(PathsD paths) => Math.Abs(Clipper.Area(paths));

		/// <summary>
		/// The outer polygons of the union of the paths, each with the holes right inside it; the
		/// outlines counter-clockwise, the holes clockwise.
		/// </summary>
		public static List<(PathD Outer, List<PathD> Holes)> Regions(PathsD paths)
		{
			var tree = new PolyTreeD();
			Clipper.BooleanOp(ClipType.Union, paths, null, tree, FillRule.NonZero, PRECISION);
			var result = new List<(PathD, List<PathD>)>();
			Collect(tree, result);
			return result;
		}

		private static void Collect(PolyPathD parent, List<(PathD, List<PathD>)> result)
		{
			for (var i = 0; i < parent.Count; i++)
			{
				var outer = parent[i];
				var holes = new List<PathD>();
				for (var j = 0; j < outer.Count; j++)
				{
					var hole = outer[j];
					holes.Add(Oriented(hole.Polygon, false));
					Collect(hole, result);
				}
				result.Add((Oriented(outer.Polygon, true), holes));
			}
		}

		private static PathD Oriented(PathD path, bool counterClockwise)
		{
			if (Clipper.IsPositive(path) == counterClockwise)
				return path;
			var reversed = new PathD(path);
			reversed.Reverse();
			return reversed;
		}
	}
}
