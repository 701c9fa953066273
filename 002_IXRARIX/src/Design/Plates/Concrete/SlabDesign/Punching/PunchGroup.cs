using System.Collections.Generic;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// One critical perimeter to check: a support or a group of supports whose perimeters
	/// overlap, where it lies in the slab, the ratio of the sides of its loaded area, and the
	/// lengths of its critical sections (without the parts along free edges).
	/// </summary>
	internal sealed class PunchGroup
	{
		public PunchGroup(string name, IReadOnlyList<int> ids, PunchingPerimeter perimeter, PunchingLocation location, double beta, double bo, double boOuter)
		{
			Name = name;
			Ids = ids;
			Perimeter = perimeter;
			Location = location;
			Beta = beta;
			Bo = bo;
			BoOuter = boOuter;
		}

		public string Name { get; }
		public IReadOnlyList<int> Ids { get; }
		public PunchingPerimeter Perimeter { get; }
		public PunchingLocation Location { get; }
		public double Beta { get; }
		public double Bo { get; }
		public double BoOuter { get; }
	}
}
