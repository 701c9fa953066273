using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// A segment between two points of its own.
	/// </summary>
	public class Line3D : ILine3D
	{
		readonly Point3D mStart;
		readonly Point3D mEnd;

		public Line3D()
		{
			mStart = new Point3D();
			mEnd = new Point3D();
		}

		public Line3D(IPoint3D start, IPoint3D end)
		{
			mStart = new Point3D(start);
			mEnd = new Point3D(end);
		}

		/// <summary>
		/// The segment from start, length long, along direction.
		/// </summary>
		public Line3D(IVector3D direction, IPoint3D start, double length)
		{
			var unit = new Vector3D(direction);
			unit.Normalize();
			mStart = new Point3D(start);
			mEnd = start.WithAdd(unit * length);
		}

		public IPoint3D StartPoint => mStart;
		public IPoint3D EndPoint => mEnd;
		public double X => mEnd.X - mStart.X;
		public double Y => mEnd.Y - mStart.Y;
		public double Z => mEnd.Z - mStart.Z;
		public double Length => mStart.DistanceTo(mEnd);

		/// <summary>
		/// The foot of the perpendicular from the point to the line through this segment; the
		/// start point when the segment has no length.
		/// </summary>
		public Point3D InfiniteLineIntersectionPoint(IPoint3D point)
		{
			double lengthSquared = X * X + Y * Y + Z * Z;
			if (lengthSquared == 0)
				return new Point3D(mStart);
			double t = ((point.X - mStart.X) * X + (point.Y - mStart.Y) * Y + (point.Z - mStart.Z) * Z) / lengthSquared;
			return new Point3D(mStart.X + t * X, mStart.Y + t * Y, mStart.Z + t * Z);
		}

		public override string ToString()
		{
			return mStart + " - " + mEnd;
		}
	}
}
