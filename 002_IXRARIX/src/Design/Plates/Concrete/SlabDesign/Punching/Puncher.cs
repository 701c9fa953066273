using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// Something that may punch through the slab: a pier or wall loading it from above
	/// (IsColumn) or a pile pushing up from below, with the outline of its loaded area, an
	/// optional offset of the critical perimeter from that outline (d/2 otherwise), its punching
	/// reinforcement, and for walls their length over thickness.
	/// </summary>
	public sealed class Puncher
	{
		public Puncher(string name, int id, IPoint3D center, bool isColumn, double? overrideOffset, PunchingReinforcement reinforcement, IPolygon3D outline, double? aspectRatio)
		{
			Name = name;
			ID = id;
			Center = center;
			IsColumn = isColumn;
			OverrideOffset = overrideOffset;
			Reinforcement = reinforcement;
			Outline = outline;
			AspectRatio = aspectRatio;
		}

		public string Name { get; }
		public int ID { get; }
		public IPoint3D Center { get; }
		public bool IsColumn { get; }
		public double? OverrideOffset { get; }
		public PunchingReinforcement Reinforcement { get; }
		public IPolygon3D Outline { get; }

		/// <summary>
		/// Length over thickness of a wall; null for piers and piles.
		/// </summary>
		public double? AspectRatio { get; }

		public bool IsWall => AspectRatio.HasValue;
	}
}
