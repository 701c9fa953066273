/*
 * An axis-aligned box held by two corners, each turned into an immutable point with ToImmutable;
 * the single-point constructor gives a box of no size.
 */
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
	public sealed class ImmutableBox : IBox3D
	{
		/// <summary>
		/// The box of a single point.
		/// </summary>
		public ImmutableBox(IPoint3D point)
			: this(point, point)
		{
		}

		public ImmutableBox(IPoint3D minimum, IPoint3D maximum)
		{
			MinimumPoint = minimum.ToImmutable();
			MaximumPoint = maximum.ToImmutable();
		}

		public IPoint3D MinimumPoint { get; }
		public IPoint3D MaximumPoint { get; }
	}
}
