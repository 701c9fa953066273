using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Model;

namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// The results of one plate in one result case, with the combination it comes from.
	/// </summary>
	public sealed class PlateDemands
	{
		public PlateDemands(ParentCombination parent, ImmutablePlateResult core)
		{
			Debugging.AssertObject(core, "core sent to PlateDemands");
			Parent = parent;
			Core = core;
		}

		public ParentCombination Parent { get; }

		public int ResultCaseTag => Parent?.ResultCaseTag ?? -1;

		public ImmutablePlateResult Core { get; }

		/// <summary>
		/// The results at a node, or interpolated at a point; a point off the plate takes the
		/// plate's centroid.
		/// </summary>
		public IPlateResultLocation At(DemandLocation location) =>
			location.Index.HasValue ? Core[location.Index.Value]
			: Core.ResultAtPoint(location.Point.X, location.Point.Y) ?? Core[PlanarLocation.Centroid];
	}
}
