/*
 * A segment between two points made immutable with ToImmutable. X, Y and Z are end minus start, so
 * their signs follow the direction, and Length is the distance between the points.
 */
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	public sealed class ImmutableLine : ILine3D
	{
		readonly ImmutablePoint3D mStart;
		readonly ImmutablePoint3D mEnd;

		public ImmutableLine(IPoint3D start, IPoint3D end)
		{
			mStart = start.ToImmutable();
			mEnd = end.ToImmutable();
		}

		public IPoint3D StartPoint => mStart;
		public IPoint3D EndPoint => mEnd;
		public double X => mEnd.X - mStart.X;
		public double Y => mEnd.Y - mStart.Y;
		public double Z => mEnd.Z - mStart.Z;
		public double Length => mStart.DistanceTo(mEnd);
	}
}
