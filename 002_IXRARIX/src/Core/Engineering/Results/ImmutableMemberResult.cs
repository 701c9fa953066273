/*
 * Holds one member's results for a single load case as arrays with one row per station. The
 * offsets fix the station count, and each value is read by station row and then by the enum's
 * integer value as the column. Every When call returns the single IWhen given.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// The results of one member in one load case at its stations.
	/// </summary>
	public class ImmutableMemberResult : IMemberResult
	{
		private readonly string mName;
		private readonly ILine3D mLine;
		private readonly double[] mOffsets;
		private readonly double[][] mForces;
		private readonly double[][] mDisplacements;
		private readonly double[][] mStresses;
		private readonly IWhen mWhen;

		/// <summary>
		/// The value arrays hold one row per station, in MemberForce, MemberDisplacement and
		/// MemberStress order.
		/// </summary>
		public ImmutableMemberResult(string name, ILine3D line, IEnumerable<double> offsets, IEnumerable<double[]> forces, IEnumerable<double[]> displacements, IEnumerable<double[]> stresses, IWhen when)
		{
			mName = name;
			mLine = line;
			mOffsets = offsets.ToArray();
			mForces = forces.ToArray();
			mDisplacements = displacements.ToArray();
			mStresses = stresses.ToArray();
			mWhen = when;
		}

		public string MemberName => mName;

		public ILine3D UndisplacedLocation => mLine;

		public double Length => mLine.Length;

		/// <summary>
		/// The count comes from the offsets alone, so each value array needs at least that many
		/// rows.
		/// </summary>
		public int Locations => mOffsets.Length;

		public double Offset(int location) => mOffsets[location];

		/// <summary>
		/// Columns must follow the enum order; Axial equals Fx, so both read column 0.
		/// </summary>
		public double this[MemberForce type, int location] => mForces[location][(int)type];

		public double this[MemberDisplacement type, int location] => mDisplacements[location][(int)type];

		public double this[MemberStress type, int location] => mStresses[location][(int)type];

		/// <summary>
		/// The type and station are ignored because one load case produced every value.
		/// </summary>
		public IWhen When(MemberForce type, int location) => mWhen;

		public IWhen When(MemberDisplacement type, int location) => mWhen;

		public IWhen When(MemberStress type, int location) => mWhen;
	}
}
