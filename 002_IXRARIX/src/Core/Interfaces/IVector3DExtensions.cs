using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Interfaces
{
	public static class IVector3DExtensions
	{
		public static Vector3D Cross(this IVector3D a, IVector3D b)
		{
			return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		public static double Dot(this IVector3D a, IVector3D b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		/// <summary>
		/// The components as plain numbers, "&lt;x, y, z&gt;"; a precision of -1 takes the display
		/// precision.
		/// </summary>
		public static string PrintVector(this IVector3D v, int precision = -1)
		{
			string show(double c) => Unit.show(ETUnit.UNITLESS_UNIT, c, ETUnitFormat.NICE_UNIT, precision, ETShowUnit.NO_UNIT);
			return "<" + show(v.X) + ", " + show(v.Y) + ", " + show(v.Z) + ">";
		}

		public static ImmutableVector ToImmutable(this IVector3D v)
		{
			return v as ImmutableVector ?? new ImmutableVector(v.X, v.Y, v.Z);
		}

		public static Vector3D WithMultiply(this IVector3D v, double factor)
		{
			return new Vector3D(v.X * factor, v.Y * factor, v.Z * factor);
		}

		/// <summary>
		/// True when the angle between the vectors is at most angleTolerance (radians); a zero
		/// vector has no direction and matches none.
		/// </summary>
		public static bool IsSameDirection(this IVector3D a, IVector3D b, double angleTolerance)
		{
			double lengths = a.Length * b.Length;
			if (lengths == 0)
				return false;
			double cos = Math.Max(-1.0, Math.Min(1.0, a.Dot(b) / lengths));
			return Math.Acos(cos) <= angleTolerance;
		}
	}
}
