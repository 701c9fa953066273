using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA.Load;

namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// One plate's share of an area load: the forces along global Z on the plate's corners, in
	/// node order, that statically match the pressure on the plate.
	/// </summary>
	public class GeneratedLoad
	{
		/// <param name="areaLoad">The ID of the area load it comes from; -1 for a load without one.</param>
		public GeneratedLoad(int plateID, IEnumerable<IPoint3D> corners, IEnumerable<double> cornerForces, int areaLoad = -1)
		{
			PlateID = plateID;
			AreaLoad = areaLoad;
			Corners = corners.ToList();
			CornerForces = cornerForces.ToList();
		}

		public int PlateID { get; }

		public int AreaLoad { get; }

		public IReadOnlyList<IPoint3D> Corners { get; }

		public IReadOnlyList<double> CornerForces { get; }

		/// <summary>
		/// The total force along a global axis, or the total moment about one through the origin.
		/// </summary>
		public double Resultant(GlobalDOF dof)
		{
			switch (dof)
			{
				case GlobalDOF.DZ:
					return CornerForces.Sum();
				case GlobalDOF.RX:
					return Corners.Zip(CornerForces, (p, f) => p.Y * f).Sum();
				case GlobalDOF.RY:
					return -Corners.Zip(CornerForces, (p, f) => p.X * f).Sum();
				default:
					return 0.0;
			}
		}

		/// <summary>
		/// The load on the analysis plate (whose nodes follow this plate's corners), times the factor.
		/// </summary>
		public PlateLoad ToFEA(string name, Model.Plate plate, double factor) =>
			new PlateLoad(name, plate, GlobalDOF.DZ, CornerForces.Select(f => f * factor));
	}
}
