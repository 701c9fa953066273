using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// The convex hull of plan points (Andrew's monotone chain), counter-clockwise, pushed out by
	/// an offset with mitred corners.
	/// </summary>
	public class Convex2DHull
	{
		readonly double mOffset;
		readonly List<Point3D> mPoints = new List<Point3D>();
		List<Point3D> mHull;

		public Convex2DHull(double offset = 0)
		{
			mOffset = offset;
		}

		/// <summary>
		/// The offset hull of the points, or null when they enclose no area.
		/// </summary>
		public static Polygon3D TryGetHull(double offset, IEnumerable<IPoint3D> points)
		{
			var hull = new Convex2DHull(offset);
			foreach (var p in points)
				hull.AddPoint(p.X, p.Y);
			return hull.TryGetHull();
		}

		public void AddPoint(double x, double y)
		{
			mPoints.Add(new Point3D(x, y));
			mHull = null;
		}

		/// <summary>
		/// The hull corners, counter-clockwise, before the offset.
		/// </summary>
		public IReadOnlyList<IPoint3D> HPtArray => HullPoints();

		/// <summary>
		/// The hull with the offset applied (fewer than three points on no line give no area).
		/// </summary>
		public Polygon3D Hull
		{
			get
			{
				var corners = HullPoints();
				if (mOffset == 0 || corners.Count < 3)
					return new Polygon3D(corners);
				var path = new PathsD { new PathD(corners.Select(c => new PointD(c.X, c.Y))) };
				var grown = Clipper.InflatePaths(path, mOffset, JoinType.Miter, EndType.Polygon, 2.0, 8);
				return grown.Count == 0 ? new Polygon3D() : new Polygon3D(grown[0].Select(p => new Point3D(p.x, p.y)));
			}
		}

		public Polygon3D TryGetHull()
		{
			var hull = Hull;
			return hull.IsWellDefined ? hull : null;
		}

		List<Point3D> HullPoints()
		{
			if (mHull != null)
				return mHull;
			var points = mPoints.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
			var hull = new List<Point3D>();
			if (points.Count < 3)
			{
				hull.AddRange(points);
				return mHull = hull;
			}
			// Lower chain left to right, then upper chain right to left; collinear points drop out.
			for (int pass = 0; pass < 2; pass++)
			{
				int start = hull.Count;
				foreach (var p in points)
				{
					while (hull.Count >= start + 2 && Turn(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
						hull.RemoveAt(hull.Count - 1);
					hull.Add(p);
				}
				hull.RemoveAt(hull.Count - 1);
				points.Reverse();
			}
			return mHull = hull;
		}

		/// <summary>
		/// Positive when a, b, c turn counter-clockwise; near-zero turns count as straight.
		/// </summary>
		static double Turn(IPoint3D a, IPoint3D b, IPoint3D c)
		{
			double cross = (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
			double scale = Math.Max(1.0, Math.Max(a.DistanceSquaredTo(b), a.DistanceSquaredTo(c)));
			return Math.Abs(cross) <= DoubleUtility.Tolerance * scale ? 0 : cross;
		}
	}
}
