/*
 * A point whose coordinates are set once in the constructor and only read after that; Origin is
 * one shared instance, unlike Point3D.Origin.
 */
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	public sealed class ImmutablePoint3D : IPoint3D
	{
		public static readonly ImmutablePoint3D Origin = new ImmutablePoint3D(0, 0, 0);

		public ImmutablePoint3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; }
		public double Y { get; }
		public double Z { get; }

		public override string ToString()
		{
			return $"({X}, {Y}, {Z})";
		}
	}
}
