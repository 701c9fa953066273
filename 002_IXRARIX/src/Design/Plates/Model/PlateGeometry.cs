using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// A plate element as design takes it: its name, its corners in node order and its thickness.
	/// Immutable.
	/// </summary>
	public sealed class PlateGeometry
	{
		private readonly ImmutableArray<IPoint3D> mCorners;

		public PlateGeometry(string name, IEnumerable<IPoint3D> corners, double thickness)
		{
			Name = name;
			mCorners = corners.Select(c => (IPoint3D)new ImmutablePoint3D(c.X, c.Y, c.Z)).ToImmutableArray();
			Thickness = thickness;
		}

		public string Name { get; }

		public IReadOnlyList<IPoint3D> Corners => mCorners;

		public double Thickness { get; }
	}
}
