using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// A closed outline of corners of its own, worked in the XY plane with Z carried.
	/// </summary>
	public class Polygon3D : IPolygon3D
	{
		readonly List<Point3D> mCorners;

		public Polygon3D()
		{
			mCorners = new List<Point3D>();
		}

		public Polygon3D(IEnumerable<IPoint3D> corners)
		{
			mCorners = corners.Select(c => new Point3D(c)).ToList();
		}

		public Polygon3D(IPolygon3D polygon)
			: this(polygon.CornerPoints)
		{
		}

		/// <summary>
		/// The regular polygon of the given number of corners on a circle of the given radius, the
		/// first corner on the +X side of the center.
		/// </summary>
		public Polygon3D(double radius, int corners, IPoint3D center)
		{
			mCorners = new List<Point3D>(corners);
			for (int i = 0; i < corners; i++)
			{
				double angle = 2 * Math.PI * i / corners;
				mCorners.Add(new Point3D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle), center.Z));
			}
		}

		/// <summary>
		/// The polygon of the corners, or null when they do not make a well defined one.
		/// </summary>
		public static Polygon3D TryConstructPolygon3D(IEnumerable<IPoint3D> corners, double? tolerance = null)
		{
			if (corners == null)
				return null;
			var polygon = new Polygon3D(corners);
			return polygon.IsWellDefinedWithin(tolerance) ? polygon : null;
		}

		#region Corners

		public IReadOnlyList<IPoint3D> CornerPoints => mCorners;
		public int CornerCount => mCorners.Count;

		public IPoint3D Corner(int index)
		{
			return mCorners[index];
		}

		/// <summary>
		/// Adds a corner at the end; when it closes the outline (last) and lies on the first
		/// corner, it is not added, as the outline closes by itself.
		/// </summary>
		public void AddCorner(IPoint3D corner, bool last)
		{
			if (last && mCorners.Count > 0 && mCorners[0].IsSameLocation(corner))
				return;
			mCorners.Add(new Point3D(corner));
		}

		public void ReverseCorners()
		{
			mCorners.Reverse();
		}

		public void MoveBy(double dx, double dy, double dz)
		{
			foreach (var c in mCorners)
				c.MoveBy(dx, dy, dz);
		}

		public void RotateAbout(IPoint3D about, double angle, IVector3D axis)
		{
			foreach (var c in mCorners)
				c.MoveTo(c.WithRotateAbout(about, angle, axis));
		}

		public IReadOnlyList<ILine3D> Sides => Enumerable.Range(0, mCorners.Count).Select(Side).ToList();

		public ILine3D Side(int index)
		{
			return new Line3D(mCorners[index], mCorners[(index + 1) % mCorners.Count]);
		}

		#endregion

		#region Measures

		/// <summary>
		/// The signed plan area (shoelace), positive for counter-clockwise corners.
		/// </summary>
		public double Area
		{
			get
			{
				double sum = 0;
				for (int i = 0, n = mCorners.Count; i < n; i++)
				{
					Point3D a = mCorners[i], b = mCorners[(i + 1) % n];
					sum += a.X * b.Y - b.X * a.Y;
				}
				return sum / 2;
			}
		}

		/// <summary>
		/// The centroid of the enclosed area; for corners that enclose none, their average.
		/// </summary>
		public IPoint3D Centroid
		{
			get
			{
				int n = mCorners.Count;
				if (n == 0)
					return new Point3D();
				double z = mCorners.Average(c => c.Z);
				double area = Area;
				if (IsNegligibleArea(area))
					return new Point3D(mCorners.Average(c => c.X), mCorners.Average(c => c.Y), z);
				double cx = 0, cy = 0;
				for (int i = 0; i < n; i++)
				{
					Point3D a = mCorners[i], b = mCorners[(i + 1) % n];
					double cross = a.X * b.Y - b.X * a.Y;
					cx += (a.X + b.X) * cross;
					cy += (a.Y + b.Y) * cross;
				}
				return new Point3D(cx / (6 * area), cy / (6 * area), z);
			}
		}

		public double Perimeter
		{
			get
			{
				double sum = 0;
				for (int i = 0, n = mCorners.Count; i < n; i++)
					sum += mCorners[i].DistanceTo(mCorners[(i + 1) % n]);
				return sum;
			}
		}

		public double LongestSide
		{
			get
			{
				double longest = 0;
				for (int i = 0, n = mCorners.Count; i < n; i++)
					longest = Math.Max(longest, mCorners[i].DistanceTo(mCorners[(i + 1) % n]));
				return longest;
			}
		}

		public bool HasClockwiseOrdering => Area < 0;

		public bool IsWellDefined => IsWellDefinedWithin(null);

		public IBox3D Bounds => CornerPoints.Bounds();

		/// <summary>
		/// The unit normal of the corners' plane, by the right hand rule on the corner order (+Z
		/// for counter-clockwise plan corners); zero when they enclose no area.
		/// </summary>
		public Vector3D Normal
		{
			get
			{
				var normal = NewellNormal();
				normal.Normalize();
				return normal;
			}
		}

		/// <summary>
		/// The plane through the corners, or null when they span none or do not all lie on it.
		/// </summary>
		public Plane3D Plane
		{
			get
			{
				var normal = NewellNormal();
				if (normal.IsZeroLength())
					return null;
				var plane = new Plane3D(normal, new Vector3D(mCorners[0], mCorners[1]), mCorners[0]);
				return mCorners.All(plane.IsPointInPlane) ? plane : null;
			}
		}

		#endregion

		#region Tests

		public bool IsPointContained(IPoint3D point, bool includeBoundary = true, double? tolerance = null)
		{
			int n = mCorners.Count;
			if (n < 3)
				return false;
			double tol = tolerance ?? DefaultTolerance();
			for (int i = 0; i < n; i++)
			{
				if (DistanceToSegment(point, mCorners[i], mCorners[(i + 1) % n]) <= tol)
					return includeBoundary;
			}
			bool inside = false;
			for (int i = 0, j = n - 1; i < n; j = i++)
			{
				Point3D a = mCorners[i], b = mCorners[j];
				if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		public bool IsPointOnBoundary(IPoint3D point)
		{
			double tol = DefaultTolerance();
			for (int i = 0, n = mCorners.Count; i < n; i++)
			{
				if (DistanceToSegment(point, mCorners[i], mCorners[(i + 1) % n]) <= tol)
					return true;
			}
			return false;
		}

		public List<IPoint3D> GetAllBoundaryCrossings(ILine3D line, bool withinSegment)
		{
			var crossings = new List<IPoint3D>();
			for (int i = 0; i < mCorners.Count; i++)
			{
				var crossing = ILine3DExtensions.Crossing(Side(i), line, true, withinSegment);
				if (crossing != null && !crossings.Any(c => c.IsSameLocation(crossing)))
					crossings.Add(crossing);
			}
			return crossings;
		}

		/// <summary>
		/// A point where the segment crosses a side, or null when it crosses none.
		/// </summary>
		public IPoint3D SegmentIntersection(ILine3D line)
		{
			for (int i = 0; i < mCorners.Count; i++)
			{
				var crossing = Side(i).SegmentIntersection(line, true);
				if (crossing != null)
					return crossing;
			}
			return null;
		}

		public bool Overlaps(IPolygon3D other)
		{
			List<Polygon3D> common;
			if (!Polygon3DClipper.Default.Intersect(this, other, out common))
				return false;
			double limit = DoubleUtility.Tolerance * Math.Max(1.0, Math.Min(Math.Abs(Area), Math.Abs(other.Area)));
			return common.Sum(p => Math.Abs(p.Area)) > limit;
		}

		public IPolygon3D Shrink(double factor)
		{
			var center = Centroid;
			return new Polygon3D(mCorners.Select(c => new Point3D(center.X + (c.X - center.X) * (1 - factor), center.Y + (c.Y - center.Y) * (1 - factor), c.Z)));
		}

		#endregion

		#region File

		public void Write(BinaryWriter stream)
		{
			stream.Write(mCorners.Count);
			foreach (var c in mCorners)
				c.Write(stream);
		}

		public void Read(BinaryReader stream)
		{
			mCorners.Clear();
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var c = new Point3D();
				c.Read(stream);
				mCorners.Add(c);
			}
		}

		#endregion

		/// <summary>
		/// Newell's normal: twice the enclosed area long, also for corners out of the XY plane.
		/// </summary>
		Vector3D NewellNormal()
		{
			var normal = new Vector3D();
			for (int i = 0, n = mCorners.Count; i < n; i++)
			{
				Point3D a = mCorners[i], b = mCorners[(i + 1) % n];
				normal.X += (a.Y - b.Y) * (a.Z + b.Z);
				normal.Y += (a.Z - b.Z) * (a.X + b.X);
				normal.Z += (a.X - b.X) * (a.Y + b.Y);
			}
			return normal;
		}

		bool IsWellDefinedWithin(double? tolerance)
		{
			if (mCorners.Count < 3)
				return false;
			double area = NewellNormal().Length / 2;
			return tolerance.HasValue ? area > tolerance.Value * Perimeter : !IsNegligibleArea(area);
		}

		/// <summary>
		/// An area too small against the outline's size to be more than rounding.
		/// </summary>
		bool IsNegligibleArea(double area)
		{
			double size = Size();
			return Math.Abs(area) <= DoubleUtility.Tolerance * Math.Max(1.0, size * size);
		}

		double DefaultTolerance()
		{
			return DoubleUtility.Tolerance * Math.Max(1.0, Size());
		}

		/// <summary>
		/// The largest extent of the corners along a global axis.
		/// </summary>
		double Size()
		{
			var box = Bounds;
			IPoint3D min = box.MinimumPoint, max = box.MaximumPoint;
			return Math.Max(max.X - min.X, Math.Max(max.Y - min.Y, max.Z - min.Z));
		}

		/// <summary>
		/// The plan distance from the point to the segment.
		/// </summary>
		static double DistanceToSegment(IPoint3D p, IPoint3D a, IPoint3D b)
		{
			double dx = b.X - a.X, dy = b.Y - a.Y;
			double lengthSquared = dx * dx + dy * dy;
			double t = lengthSquared == 0 ? 0 : Math.Clamp(((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared, 0, 1);
			double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
			return Math.Sqrt(ex * ex + ey * ey);
		}

		public override string ToString()
		{
			return string.Join(" ", mCorners);
		}
	}
}
