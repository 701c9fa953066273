using System;
using IXRARIX.Core.Geometry;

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
