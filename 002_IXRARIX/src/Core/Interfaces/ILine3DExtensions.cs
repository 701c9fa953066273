using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
	public static class ILine3DExtensions
	{
		public static Point3D MidPoint(this ILine3D line)
		{
			IPoint3D a = line.StartPoint, b = line.EndPoint;
			return new Point3D((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);
		}

		/// <summary>
		/// True when the lines run in the same or the opposite direction.
		/// </summary>
		public static bool IsParallel(this ILine3D a, ILine3D b)
		{
			return Unit(a).Cross(Unit(b)).Length.IsZero();
		}

		/// <summary>
		/// Whether the segments lie on one line and, if so, whether they share a stretch of
		/// length (touching at an end point is no overlap).
		/// </summary>
		public static SegmentRelation SegmentCompare(this ILine3D a, ILine3D b)
		{
			double length = a.Length;
			if (length.IsZero())
				return SegmentRelation.NotCollinear;
			var u = Unit(a);
			double tolerance = DoubleUtility.Tolerance * Math.Max(1.0, Math.Max(length, b.Length));
			if (DistanceToLine(a.StartPoint, u, b.StartPoint) > tolerance || DistanceToLine(a.StartPoint, u, b.EndPoint) > tolerance)
				return SegmentRelation.NotCollinear;
			double s = u.Dot(new Vector3D(a.StartPoint, b.StartPoint));
			double e = u.Dot(new Vector3D(a.StartPoint, b.EndPoint));
			double overlap = Math.Min(length, Math.Max(s, e)) - Math.Max(0.0, Math.Min(s, e));
			return overlap > tolerance ? SegmentRelation.Overlap : SegmentRelation.Collinear;
		}

		static Vector3D Unit(IVector3D v)
		{
			var unit = new Vector3D(v);
			unit.Normalize();
			return unit;
		}

		static double DistanceToLine(IPoint3D origin, Vector3D unit, IPoint3D point)
		{
			return unit.Cross(new Vector3D(origin, point)).Length;
		}
	}
}
