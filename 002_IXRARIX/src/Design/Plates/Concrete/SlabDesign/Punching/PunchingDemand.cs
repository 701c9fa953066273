using System;
using IXRARIX.Data.Load;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// The vertical forces on the slab inside a critical perimeter in one combination (upward
	/// positive): the applied loads, the pile reactions, the soil bearing, and the slab's own
	/// factored weight (a downward magnitude). Their sum is the shear through the perimeter.
	/// </summary>
	public sealed class PunchingDemand : IPunchingDemand
	{
		public PunchingDemand(double appliedLoadResultant, double pileForceResultant, double bearingResultant, double footingWeight, FactoredCombinationInfo info)
		{
			AppliedLoadResultant = appliedLoadResultant;
			PileForceResultant = pileForceResultant;
			BearingResultant = bearingResultant;
			FootingWeight = footingWeight;
			Info = info;
		}

		public double AppliedLoadResultant { get; }
		public double PileForceResultant { get; }
		public double BearingResultant { get; }
		public double FootingWeight { get; }
		public FactoredCombinationInfo Info { get; }

		public double Vu => Math.Abs(AppliedLoadResultant + PileForceResultant + BearingResultant - FootingWeight);
	}
}
