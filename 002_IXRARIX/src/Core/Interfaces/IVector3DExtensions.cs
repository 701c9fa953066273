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
	}
}
