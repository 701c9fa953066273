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
		/// The plan ends in display units without unit names, "(x1, y1)-(x2, y2)".
		/// </summary>
		public static string PrintLine(this ILine3D line)
		{
			return line.StartPoint.PrintXY(-1, false) + "-" + line.EndPoint.PrintXY(-1, false);
		}

		/// <summary>
		/// True when the segments lie on one line and share a stretch of length.
		/// </summary>
		public static bool IsOverlapping(this ILine3D a, ILine3D b)
		{
			return a.SegmentCompare(b) == SegmentRelation.Overlap;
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

		/// <summary>
		/// True when the lines are parallel and one's start lies on the other's infinite line.
		/// </summary>
		public static bool IsCollinear(this ILine3D a, ILine3D b)
		{
			return a.IsParallel(b) && a.IsOnInfiniteLine(b.StartPoint);
		}

		public static bool IsOnInfiniteLine(this ILine3D line, IPoint3D point)
		{
			double tolerance = DoubleUtility.Tolerance * Math.Max(1.0, line.Length);
			return DistanceToLine(line.StartPoint, Unit(line), point) <= tolerance;
		}

		/// <summary>
		/// The point where the lines cross in the XY plane (Z taken along this line), or null when
		/// they are parallel; with withinSegments only a point that lies on both segments.
		/// </summary>
		public static Point3D SegmentIntersection(this ILine3D a, ILine3D b, bool withinSegments)
		{
			return Crossing(a, b, withinSegments, withinSegments);
		}

		/// <summary>
		/// The crossing point in the XY plane (Z taken along a), or null when the lines are
		/// parallel or the point falls off a line that is bounded to its segment.
		/// </summary>
		internal static Point3D Crossing(ILine3D a, ILine3D b, bool boundA, bool boundB)
		{
			double denominator = a.X * b.Y - a.Y * b.X;
			double scale = Math.Max(1.0, a.Length * b.Length);
			if (Math.Abs(denominator) <= DoubleUtility.Tolerance * scale)
				return null;
			double dx = b.StartPoint.X - a.StartPoint.X, dy = b.StartPoint.Y - a.StartPoint.Y;
			double t = (dx * b.Y - dy * b.X) / denominator;
			double u = (dx * a.Y - dy * a.X) / denominator;
			if ((boundA && !WithinSegment(t, a.Length)) || (boundB && !WithinSegment(u, b.Length)))
				return null;
			IPoint3D s = a.StartPoint;
			return new Point3D(s.X + t * a.X, s.Y + t * a.Y, s.Z + t * a.Z);
		}

		/// <summary>
		/// True when the parameter (0 at the start, 1 at the end) lies on the segment, its ends
		/// widened by the tolerance.
		/// </summary>
		static bool WithinSegment(double parameter, double length)
		{
			double slack = DoubleUtility.Tolerance * Math.Max(1.0, length) / Math.Max(length, double.Epsilon);
			return parameter >= -slack && parameter <= 1 + slack;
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
