/*
 * A vector whose components are fixed at construction, with shared read-only instances for zero,
 * the three global axes and minus global Z.
 */
using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
	public sealed class ImmutableVector : IVector3D
	{
		public static readonly ImmutableVector Zero = new ImmutableVector(0, 0, 0);
		public static readonly ImmutableVector GlobalX = new ImmutableVector(1, 0, 0);
		public static readonly ImmutableVector GlobalY = new ImmutableVector(0, 1, 0);
		public static readonly ImmutableVector GlobalZ = new ImmutableVector(0, 0, 1);
		public static readonly ImmutableVector MinusGlobalZ = new ImmutableVector(0, 0, -1);

		public ImmutableVector(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		/// <summary>
		/// The Euclidean norm, worked out on each call; for example, (3, 0, 4) gives 5.
		/// </summary>
		public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

		public override string ToString()
		{
			return $"<{X}, {Y}, {Z}>";
		}
	}
}
