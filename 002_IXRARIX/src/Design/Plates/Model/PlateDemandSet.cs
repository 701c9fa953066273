using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// The points of a plate where flexure and where one-way shear are checked, for every
	/// result case.
	/// </summary>
	public sealed class PlateDemandSet
	{
		public static PlateDemandSet Empty { get; } = new PlateDemandSet(Enumerable.Empty<CheckPoint>(), Enumerable.Empty<CheckPoint>());

		public PlateDemandSet(IEnumerable<CheckPoint> bendingPoints, IEnumerable<CheckPoint> shearPoints)
		{
			BendingPoints = bendingPoints.ToImmutableArray();
			ShearPoints = shearPoints.ToImmutableArray();
		}

		public IReadOnlyList<CheckPoint> BendingPoints { get; }

		public IReadOnlyList<CheckPoint> ShearPoints { get; }
	}
}
