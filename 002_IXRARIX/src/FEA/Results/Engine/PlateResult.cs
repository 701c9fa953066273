using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Results.Engine
{
	/// <summary>
	/// The results of one plate in one load case; the bearing pressures may still be changed.
	/// </summary>
	public class PlateResult
	{
		private readonly double[][] mDisplacements;
		private readonly double[][] mForces;
		private readonly double[] mBearing;

		public PlateResult(Plate plate, IEnumerable<double[]> displacements, IEnumerable<double[]> forces, IEnumerable<double> bearing)
		{
			Plate = plate;
			mDisplacements = displacements.ToArray();
			mForces = forces.ToArray();
			mBearing = bearing.ToArray();
		}

		public Plate Plate { get; }

		public void SetBearingPressure(int corner, double pressure)
		{
			mBearing[corner] = pressure;
		}

		public ImmutablePlateResult Core => new ImmutablePlateResult(Plate, Plate.Nodes, mDisplacements, mForces, mBearing);
	}
}
