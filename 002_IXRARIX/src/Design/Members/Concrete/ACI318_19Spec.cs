using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// ACI 318-19: the tension-controlled strain limit grows with fy, one-way and two-way shear
	/// carry the size effect factor and the tension steel ratio, and slab minimum steel is 0.0018
	/// for every grade.
	/// </summary>
	public class ACI318_19Spec : ACI318_14Spec
	{
		public static new ACI318_19Spec Instance { get; } = new ACI318_19Spec();

		private ACI318_19Spec()
		{
		}

		public override string Name => "ACI 318-19";

		protected override double TensionControlledStrain(double fy) => fy / Es + 0.003;

		public override double MinShrinkageRatio(double fy, EnvironmentalStructureParameters enviro) => 0.0018;

		/// <summary>
		/// lambda_s = sqrt(2 / (1 + d / 10)) at most 1, d in inches (22.5.5.1.3).
		/// </summary>
		public static double SizeEffect(double d, bool neglect) => neglect ? 1.0 : Math.Min(1.0, Math.Sqrt(2.0 / (1.0 + d / 10.0)));

		public override Strength OneWaySlabShear(double fc, double b, double d, double h, double rhoW, bool neglectSizeEffect, bool highSeismic)
		{
			double phi = ShearPhi(highSeismic);
			double lambdaS = SizeEffect(d, neglectSizeEffect);
			double vc = Math.Min(8 * lambdaS * Math.Pow(rhoW, 1.0 / 3.0) * SqrtFc(fc), 5 * SqrtFc(fc)) * b * d;
			return new Strength(phi * vc, phi, Ref("22.5.5.1"), new[]
			{
				D("λs", lambdaS, ETUnit.UNITLESS_UNIT), D("ρw", rhoW, ETUnit.UNITLESS_UNIT), D("Vc", vc, ETUnit.FORCE_UNIT), D("φ", phi, ETUnit.UNITLESS_UNIT)
			});
		}

		protected override double ConcreteShear(double fc, double bw, double d, double rhoW, double nu, double ag, bool minimumStirrups, bool neglectSizeEffect, List<Detail> details)
		{
			double axial = nu >= 0 ? Math.Min(nu / (6 * ag), 0.05 * fc) : nu / (6 * ag);
			double lambdaS = minimumStirrups ? 1.0 : SizeEffect(d, neglectSizeEffect);
			double vc = minimumStirrups
				? (2 * SqrtFc(fc) + axial) * bw * d
				: (8 * lambdaS * Math.Pow(rhoW, 1.0 / 3.0) * SqrtFc(fc) + axial) * bw * d;
			if (!minimumStirrups)
			{
				details.Add(D("λs", lambdaS, ETUnit.UNITLESS_UNIT));
				details.Add(D("ρw", rhoW, ETUnit.UNITLESS_UNIT));
			}
			return Math.Max(0.0, Math.Min(vc, 5 * SqrtFc(fc) * bw * d));
		}

		/// <summary>
		/// Minimum stirrups where Vu exceeds phi lambda sqrt(f'c) bw d (9.6.3.1), lambda = 1.
		/// </summary>
		public override double MinShearReinforcementThreshold(double fc, double bw, double d, double h, double phiVc) => ShearPhi(false) * SqrtFc(fc) * bw * d;

		protected override double PunchingSizeEffect(double d, bool neglect) => SizeEffect(d, neglect);
	}
}
