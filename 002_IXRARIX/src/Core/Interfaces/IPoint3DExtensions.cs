using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// Measures, comparisons and new points from any IPoint3D. Angles are in radians; the
	/// cylindrical coordinates about an axis run in the plane of the next two axes in X, Y, Z
	/// order (about Z: radius in XY, theta from X toward Y).
	/// </summary>
	public static class IPoint3DExtensions
	{
		public static double DistanceSquaredTo(this IPoint3D a, IPoint3D b)
		{
			double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
			return dx * dx + dy * dy + dz * dz;
		}

		public static double DistanceTo(this IPoint3D a, IPoint3D b)
		{
			return Math.Sqrt(a.DistanceSquaredTo(b));
		}

		/// <summary>
		/// True when every coordinate is equal within DoubleUtility's tolerance.
		/// </summary>
		public static bool IsSameLocation(this IPoint3D a, IPoint3D b)
		{
			return DoubleUtility.Equals(a.X, b.X) && DoubleUtility.Equals(a.Y, b.Y) && DoubleUtility.Equals(a.Z, b.Z);
		}

		public static bool IsClose(this IPoint3D a, IPoint3D b, double tolerance)
		{
			return a.DistanceTo(b) <= tolerance;
		}

		/// <summary>
		/// True when a coordinate is not a number.
		/// </summary>
		public static bool IsUndefined(this IPoint3D point)
		{
			return double.IsNaN(point.X) || double.IsNaN(point.Y) || double.IsNaN(point.Z);
		}

		public static double XYZ(this IPoint3D point, Cartesian axis)
		{
			switch (axis)
			{
				case Cartesian.X: return point.X;
				case Cartesian.Y: return point.Y;
				default: return point.Z;
			}
		}

		/// <summary>
		/// The coordinates in the display units of model lengths, as "(x, y, z)" or, with xyOnly,
		/// "(x, y)"; a precision of -1 takes the display precision.
		/// </summary>
		public static string Print(this IPoint3D point, int precision = -1, bool showUnit = true, bool xyOnly = false)
		{
			var coordinates = xyOnly ? new[] { point.X, point.Y } : new[] { point.X, point.Y, point.Z };
			var show = showUnit ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT;
			return "(" + string.Join(", ", coordinates.Select(c => Unit.show(ETUnit.LENGTH_LARGE_UNIT, c, ETUnitFormat.NICE_UNIT, precision, show))) + ")";
		}

		public static string PrintXY(this IPoint3D point, int precision = -1, bool showUnit = true)
		{
			return point.Print(precision, showUnit, true);
		}

		public static ImmutablePoint3D ToImmutable(this IPoint3D point)
		{
			return point as ImmutablePoint3D ?? new ImmutablePoint3D(point.X, point.Y, point.Z);
		}

		public static Point3D WithAdd(this IPoint3D point, IVector3D offset)
		{
			return new Point3D(point.X + offset.X, point.Y + offset.Y, point.Z + offset.Z);
		}

		public static Point3D WithAdd(this IPoint3D point, double dx, double dy, double dz)
		{
			return new Point3D(point.X + dx, point.Y + dy, point.Z + dz);
		}

		public static Point3D WithSubtract(this IPoint3D point, IPoint3D other)
		{
			return new Point3D(point.X - other.X, point.Y - other.Y, point.Z - other.Z);
		}

		public static Point3D WithMultiply(this IPoint3D point, double factor)
		{
			return new Point3D(point.X * factor, point.Y * factor, point.Z * factor);
		}

		/// <summary>
		/// The point turned by angle (right hand rule) about the axis through the given point.
		/// </summary>
		public static Point3D WithRotateAbout(this IPoint3D point, IPoint3D about, double angle, IVector3D axis)
		{
			var k = new Vector3D(axis);
			k.Normalize();
			var v = new Vector3D(about, point);
			double cos = Math.Cos(angle), sin = Math.Sin(angle);
			var kxv = k.Cross(v);
			double kv = k.Dot(v) * (1 - cos);
			return new Point3D(about.X + v.X * cos + kxv.X * sin + k.X * kv,
				about.Y + v.Y * cos + kxv.Y * sin + k.Y * kv,
				about.Z + v.Z * cos + kxv.Z * sin + k.Z * kv);
		}

		public static double SphericalRho(this IPoint3D point)
		{
			return Math.Sqrt(point.X * point.X + point.Y * point.Y + point.Z * point.Z);
		}

		/// <summary>
		/// The azimuth in the XY plane, from X toward Y.
		/// </summary>
		public static double SphericalTheta(this IPoint3D point)
		{
			return Math.Atan2(point.Y, point.X);
		}

		public static double CylindricalRadius(this IPoint3D point, Cartesian axis)
		{
			double u = point.XYZ(Next(axis)), v = point.XYZ(Next(Next(axis)));
			return Math.Sqrt(u * u + v * v);
		}

		public static double CylindricalTheta(this IPoint3D point, Cartesian axis)
		{
			return Math.Atan2(point.XYZ(Next(Next(axis))), point.XYZ(Next(axis)));
		}

		/// <summary>
		/// The point at radius and theta about the axis, at the given distance along it.
		/// </summary>
		public static IPoint3D SetCylindrical(Cartesian axis, double radius, double theta, double along)
		{
			var coordinates = new double[3];
			coordinates[(int)axis] = along;
			coordinates[(int)Next(axis)] = radius * Math.Cos(theta);
			coordinates[(int)Next(Next(axis))] = radius * Math.Sin(theta);
			return new Point3D(coordinates[0], coordinates[1], coordinates[2]);
		}

		static Cartesian Next(Cartesian axis)
		{
			return (Cartesian)(((int)axis + 1) % 3);
		}

		/// <summary>
		/// Equality of points no farther apart than tolerance.
		/// </summary>
		public static IEqualityComparer<T> GetComparer<T>(double tolerance) where T : IPoint3D
		{
			return new ToleranceComparer<T>(tolerance);
		}

		/// <summary>
		/// The smallest axis-aligned box holding all the points.
		/// </summary>
		public static IBox3D Bounds(this IEnumerable<IPoint3D> points)
		{
			double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
			double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;
			foreach (var p in points)
			{
				minX = Math.Min(minX, p.X);
				minY = Math.Min(minY, p.Y);
				minZ = Math.Min(minZ, p.Z);
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
				maxZ = Math.Max(maxZ, p.Z);
			}
			return new ImmutableBox(new ImmutablePoint3D(minX, minY, minZ), new ImmutablePoint3D(maxX, maxY, maxZ));
		}

		/// <summary>
		/// Nearness is not transitive, so no hash can keep close points together; every point gets
		/// the same hash and Equals decides.
		/// </summary>
		sealed class ToleranceComparer<T> : IEqualityComparer<T> where T : IPoint3D
		{
			readonly double mTolerance;

			public ToleranceComparer(double tolerance)
			{
				mTolerance = tolerance;
			}

			public bool Equals(T a, T b)
			{
				if (a == null || b == null)
					return a == null && b == null;
				return a.IsClose(b, mTolerance);
			}

			public int GetHashCode(T point)
			{
				return 0;
			}
		}
	}
}
