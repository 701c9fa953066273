using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Plates.Model
{
	/// <summary>
	/// Where on a plate a demand is read: at one of its nodes (Index), or at a point inside it.
	/// </summary>
	public sealed class DemandLocation
	{
		public DemandLocation(PlanarLocation? index, IPoint3D point)
		{
			Index = index;
			Point = point;
		}

		public PlanarLocation? Index { get; }

		public IPoint3D Point { get; }
	}
}
