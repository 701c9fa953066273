using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
	/// <summary>
	/// An infinite plane through a point with a unit normal.
	/// </summary>
	public class Plane3D
	{
		readonly Vector3D mNormal;
		readonly ImmutablePoint3D mPoint;

		/// <summary>
		/// The plane through point with the given normal; inPlane is a direction lying in it
		/// (callers pass the one they built the normal from).
		/// </summary>
		public Plane3D(IVector3D normal, IVector3D inPlane, IPoint3D point)
		{
			mNormal = new Vector3D(normal);
			mNormal.Normalize();
			mPoint = point.ToImmutable();
		}

		/// <summary>
		/// The plane through three points, or null when they lie on one line.
		/// </summary>
		public static Plane3D TryConstructPlane3D(IPoint3D a, IPoint3D b, IPoint3D c)
		{
			var ab = new Vector3D(a, b);
			var normal = ab.Cross(new Vector3D(a, c));
			double scale = Math.Max(1.0, Math.Max(a.DistanceSquaredTo(b), a.DistanceSquaredTo(c)));
			if (normal.Length <= DoubleUtility.Tolerance * scale)
				return null;
			return new Plane3D(normal, ab, a);
		}

		/// <summary>
		/// The signed distance, positive on the side the normal points to.
		/// </summary>
		public double DistanceTo(IPoint3D point)
		{
			return mNormal.Dot(new Vector3D(mPoint, point));
		}

		public bool IsPointInPlane(IPoint3D point)
		{
			return DistanceTo(point).IsZero();
		}

		/// <summary>
		/// The mirror image of the point in the plane.
		/// </summary>
		public Point3D Mirror(IPoint3D point)
		{
			return point.WithAdd(mNormal * (-2 * DistanceTo(point)));
		}
	}
}
