using System;
using IXRARIX.Design.Plates.Concrete;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// ACI 350-06 (environmental engineering concrete structures): ACI 318-05 strengths, spiral
	/// columns with phi 0.70, shrinkage steel by the spacing of movement joints, a closer bar
	/// spacing, and the environmental durability factor Sd on flexure.
	/// </summary>
	public class ACI350Spec : ACI318_14Spec
	{
		public static new ACI350Spec Instance { get; } = new ACI350Spec();

		private ACI350Spec()
		{
		}

		public override string Name => "ACI 350-06";

		internal override string Clause(string aci318, string aci350, string csa) => Ref(aci350);

		protected override double CompressionControlledPhi(bool spiral) => spiral ? 0.70 : 0.65;

		/// <summary>
		/// Table 7.12.2.1: 0.0030 below 20 ft between movement joints, 0.0040 below 30 ft and
		/// 0.0050 beyond for Grade 60 (0.0030, 0.0050 and 0.0060 for lower grades).
		/// </summary>
		public override double MinShrinkageRatio(double fy, EnvironmentalStructureParameters enviro)
		{
			double feet = (enviro ?? EnvironmentalStructureParameters.Default).MovementJointSpacing / 12.0;
			bool grade60 = fy >= 60.0;
			if (feet < 20.0)
			{
				return 0.0030;
			}
			if (feet < 30.0)
			{
				return grade60 ? 0.0040 : 0.0050;
			}
			return grade60 ? 0.0050 : 0.0060;
		}

		public override double MaxSlabBarSpacing(double h) => Math.Min(2 * h, 12.0);

		/// <summary>
		/// Sd = phi fy / (gamma fs) at least 1 (9.2.6), with the permissible service stress fs of
		/// one-way members (10.6.4): 320 / (beta sqrt(s^2 + 4 (2 + db/2)^2)) between 20 and 36 ksi
		/// for normal exposure, 260 / (...) between 17 and 36 ksi for severe.
		/// </summary>
		public override double EnvironmentalDurabilityFactor(double fy, double h, double spacing, double barDiameter, EnvironmentalStructureParameters enviro)
		{
			if (enviro == null)
			{
				return 1.0;
			}
			double beta = h >= 16.0 ? 1.2 : 1.35;
			double root = Math.Sqrt(spacing * spacing + 4 * Math.Pow(2 + barDiameter / 2, 2));
			bool severe = enviro.Exposure == EnvironmentalExposure.Severe;
			double fs = Math.Min(36.0, Math.Max(severe ? 17.0 : 20.0, (severe ? 260.0 : 320.0) / (beta * root)));
			return Math.Max(1.0, 0.90 * fy / (enviro.LoadFactorRatio * fs));
		}
	}
}
