/*
 * Gives the ACI 318-14 strength and detailing rules for slabs, beams, columns and punching shear.
 * Each strength comes back as a Strength holding the factored value, its phi, a clause and the
 * details a report lists. Every clause passes through Clause, which here picks the ACI 318 number.
 * Derived specs override Clause and the protected virtual hooks (tension-controlled strain,
 * compression phi, shear phi, concrete shear, size effect). That way shared methods such as
 * AxialFlexurePhi and MemberShear take each edition's values unchanged.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// ACI 318-14, normal weight concrete (lambda = 1). The ACI 318-19 and ACI 350 provisions
	/// build on these.
	/// </summary>
	public class ACI318_14Spec : ConcreteSpec
	{
		/// <summary>
		/// The one shared instance. The protected constructor leaves further construction to
		/// derived specs.
		/// </summary>
		public static ACI318_14Spec Instance { get; } = new ACI318_14Spec();

		protected ACI318_14Spec()
		{
		}

		public override string Name => "ACI 318-14";

		/// <summary>
		/// Of the three clause numbers each caller passes, this edition formats the first with Ref.
		/// </summary>
		internal override string Clause(string aci318, string aci350, string csa) => Ref(aci318);

		/// <summary>
		/// Shorthand for a numeric detail carrying its unit, used for each number listed below.
		/// </summary>
		protected static Detail D(string name, double value, ETUnit unit) => new PhysicalDetail(name, value, unit);

		/// <summary>
		/// Beta1 is 0.85 up to fc = 4, then falls 0.05 per unit above that, never below 0.65. For
		/// example, fc = 6 gives 0.75, and fc = 8 or more gives 0.65.
		/// </summary>
		public static double Beta1(double fc) => Math.Max(0.65, Math.Min(0.85, 0.85 - 0.05 * (fc - 4.0)));

		/// <summary>
		/// The net tensile strain from which a section is tension controlled.
		/// </summary>
		protected virtual double TensionControlledStrain(double fy) => 0.005;

		/// <summary>
		/// ACI350Spec lowers the spiral value of this phi.
		/// </summary>
		protected virtual double CompressionControlledPhi(bool spiral) => spiral ? 0.75 : 0.65;

		/// <summary>
		/// Phi is the compression-controlled value at or below the yield strain fy / Es, and 0.90
		/// at or beyond the tension-controlled strain. Between them it is linear.
		/// </summary>
		public override double AxialFlexurePhi(double epsT, double fy, bool spiral)
		{
			double epsY = fy / Es;
			double phiC = CompressionControlledPhi(spiral);
			double epsTC = TensionControlledStrain(fy);
			if (epsT <= epsY)
			{
				return phiC;
			}
			if (epsT >= epsTC)
			{
				return 0.90;
			}
			// Reached only when epsY < epsT < epsTC, so the divisor is always positive. For
			// example, epsY = 0.002, epsT = 0.0035 and tied phi 0.65 give 0.65 + 0.25 × 0.0015 /
			// 0.003 = 0.775.
			return phiC + (0.90 - phiC) * (epsT - epsY) / (epsTC - epsY);
		}

		/// <summary>
		/// The least net tensile strain of a flexural member (slabs and beams).
		/// </summary>
		protected virtual double MinFlexuralStrain => 0.004;

		#region Slabs
		public override Strength Flexure(double fc, double fy, double b, double d, double As)
		{
			// No steel or no depth would make c or the strain divide by zero. It returns zero
			// strength instead, reporting As as at least zero.
			if (As <= 0 || d <= 0)
			{
				return new Strength(0.0, 0.90, Clause("22.3", "10.2", "10.1"), new[] { D("As", Math.Max(As, 0), ETUnit.AREA_SMALL_UNIT) });
			}
			// Force balance As fy = 0.85 fc a b sets the block depth, and c = a / beta1. The
			// strain at the steel follows from 0.003 at the compression face. For example, As =
			// 0.6, fy = 60, fc = 4, b = 12 and d = 6 give a ≈ 0.882, c ≈ 1.04 and epsT ≈ 0.0143.
			double a = As * fy / (0.85 * fc * b);
			double c = a / Beta1(fc);
			double epsT = 0.003 * (d - c) / c;
			double phi = AxialFlexurePhi(epsT, fy, false);
			// Continuing that example, Mn = 36 × (6 − 0.441) ≈ 200, and the returned strength is
			// phi × Mn.
			double mn = As * fy * (d - a / 2);
			return new Strength(phi * mn, phi, Clause("22.3", "10.2", "10.1"), new[]
			{
				D("As", As, ETUnit.AREA_SMALL_UNIT), D("a", a, ETUnit.LENGTH_SMALL_UNIT), D("εt", epsT, ETUnit.UNITLESS_UNIT), D("φ", phi, ETUnit.UNITLESS_UNIT)
			});
		}

		/// <summary>
		/// Solves Mu = phi As fy (d − a/2) by the quadratic, starting at phi 0.90. It re-solves
		/// with the phi the resulting strain gives until phi moves less than 1e-9. It gives null
		/// after 20 passes without settling.
		/// </summary>
		public override double? RequiredFlexuralSteel(double mu, double fc, double fy, double b, double d)
		{
			if (mu <= 0)
			{
				return 0.0;
			}
			double phi = 0.90;
			for (int i = 0; i < 20; i++)
			{
				// A negative discriminant means no steel amount reaches Mu at this phi, so the
				// section is too small.
				double disc = 1 - 2 * mu / (phi * 0.85 * fc * b * d * d);
				if (disc < 0)
				{
					return null;
				}
				double As = 0.85 * fc * b * d / fy * (1 - Math.Sqrt(disc));
				double c = As * fy / (0.85 * fc * b) / Beta1(fc);
				double epsT = 0.003 * (d - c) / c;
				// Steel whose strain falls below MinFlexuralStrain (0.004 here) is refused, so the
				// result is null.
				if (epsT < MinFlexuralStrain)
				{
					return null;
				}
				double newPhi = AxialFlexurePhi(epsT, fy, false);
				// When the strain is tension controlled, phi stays 0.90 and the first pass
				// returns.
				if (Math.Abs(newPhi - phi) < 1e-9)
				{
					return As;
				}
				phi = newPhi;
			}
			return null;
		}

		/// <summary>
		/// For fy below 60 the ratio is 0.0020. From 60 up it is 0.0018 × 60 / fy, floored at
		/// 0.0014, so fy = 75 gives 0.00144 and fy = 80 gives 0.0014.
		/// </summary>
		public override double MinShrinkageRatio(double fy, EnvironmentalStructureParameters enviro) =>
			fy < 60.0 ? 0.0020 : Math.Max(0.0018 * 60.0 / fy, 0.0014);

		public override string MinShrinkageReference => Clause("24.4.3.2", "7.12.2.1", "7.8.1");

		/// <summary>
		/// As,min is the larger of 3 √f'c and 0.2, divided by fy and multiplied by b d.
		/// </summary>
		public override double FlexuralAsMin(double fc, double fy, double b, double d, double h) =>
			Math.Max(3 * SqrtFc(fc), 0.2) / fy * b * d;

		/// <summary>
		/// For example, h = 8 gives 18 and h = 5 gives 15.
		/// </summary>
		public override double MaxSlabBarSpacing(double h) => Math.Min(3 * h, 18.0);

		public override string MaxSpacingReference => Clause("7.7.2.3", "7.6.5", "7.4.1.2");

		/// <summary>
		/// ACI318_19Spec reuses this phi in its stirrup threshold.
		/// </summary>
		protected virtual double ShearPhi(bool highSeismic) => highSeismic ? 0.60 : 0.75;

		public override Strength OneWaySlabShear(double fc, double b, double d, double h, double rhoW, bool neglectSizeEffect, bool highSeismic)
		{
			double phi = ShearPhi(highSeismic);
			// Vc = 2 √f'c b d here; ACI318_19Spec replaces it with its size-effect form.
			double vc = 2 * SqrtFc(fc) * b * d;
			return new Strength(phi * vc, phi, Clause("22.5.5.1", "11.3.1.1", "11.3.4"), new[] { D("Vc", vc, ETUnit.FORCE_UNIT), D("φ", phi, ETUnit.UNITLESS_UNIT) });
		}
		#endregion

		#region Beams
		/// <summary>
		/// The concrete shear strength of a member, Vc.
		/// </summary>
		protected virtual double ConcreteShear(double fc, double bw, double d, double rhoW, double nu, double ag, bool minimumStirrups, bool neglectSizeEffect, List<Detail> details)
		{
			// Axial compression (nu ≥ 0) scales Vc by 1 + 1000 nu / (2000 Ag). Tension scales it
			// by 1 + 1000 nu / (500 Ag), floored at 0, so strong tension leaves no concrete shear.
			// For example, nu = 100 and ag = 200 give 1.25.
			double factor = nu >= 0 ? 1 + nu * 1000.0 / (2000.0 * ag) : Math.Max(0.0, 1 + nu * 1000.0 / (500.0 * ag));
			return 2 * factor * SqrtFc(fc) * bw * d;
		}

		public override Strength MemberShear(double fc, double fyt, double bw, double d, double h, double rhoW, double av, double s, double nu, double ag, bool neglectSizeEffect, bool highSeismic)
		{
			double phi = ShearPhi(highSeismic);
			var details = new List<Detail>();
			// The minimum-stirrup flag goes to ConcreteShear, where ACI318_19Spec uses it to
			// choose its Vc form.
			bool minimumStirrups = s > 0 && av >= MinShearReinforcement(fc, fyt, bw, s);
			double vc = ConcreteShear(fc, bw, d, rhoW, nu, ag, minimumStirrups, neglectSizeEffect, details);
			// Zero spacing means no stirrups, which also avoids dividing by zero.
			double vs = s > 0 ? av * fyt * d / s : 0.0;
			double vsMax = 8 * SqrtFc(fc) * bw * d;
			details.Add(D("Vc", vc, ETUnit.FORCE_UNIT));
			details.Add(D("Vs", vs, ETUnit.FORCE_UNIT));
			// Vs above 8 √f'c bw d is capped, and a text note records the cap in the details.
			if (vs > vsMax)
			{
				details.Add(new TextDetail("Vs is limited to 8√f'c bw d (" + Ref("22.5.1.2") + ")"));
				vs = vsMax;
			}
			details.Add(D("d", d, ETUnit.LENGTH_SMALL_UNIT));
			details.Add(D("φ", phi, ETUnit.UNITLESS_UNIT));
			return new Strength(phi * (vc + vs), phi, Clause("22.5.1.1", "11.1.1", "11.3.3"), details);
		}

		/// <summary>
		/// Av,min = max(0.75 √f'c, 0.05) × bw s / fyt.
		/// </summary>
		public override double MinShearReinforcement(double fc, double fyt, double bw, double s) => Math.Max(0.75 * SqrtFc(fc), 0.05) * bw * s / fyt;

		public override string MinShearReinforcementReference => Clause("9.6.3.3", "11.5.6.3", "11.2.8.2");

		public override double MinShearReinforcementThreshold(double fc, double bw, double d, double h, double phiVc) => 0.5 * phiVc;

		/// <summary>
		/// Spacing halves once Vs exceeds 4 √f'c bw d, from d/2 (at most 24) to d/4 (at most 12).
		/// For example, d = 20 gives 10, then 5.
		/// </summary>
		public override double MaxStirrupSpacing(double fc, double bw, double d, double h, double vu, double vs) =>
			vs <= 4 * SqrtFc(fc) * bw * d ? Math.Min(d / 2, 24.0) : Math.Min(d / 4, 12.0);

		public override string MaxStirrupSpacingReference => Clause("9.7.6.2.2", "11.5.5.1", "11.3.8");

		/// <summary>
		/// A zero perimeter pcp divides by zero.
		/// </summary>
		public override double TorsionThreshold(double fc, double acp, double pcp) => 0.75 * SqrtFc(fc) * acp * acp / pcp;

		/// <summary>
		/// Strength is phi 0.75 × 2 Ao At fyt / s, with Ao = 0.85 Aoh. Zero spacing gives no
		/// strength.
		/// </summary>
		public override double TorsionStrength(double aoh, double at, double fyt, double s) => s > 0 ? 0.75 * 2 * 0.85 * aoh * at * fyt / s : 0.0;

		/// <summary>
		/// The combined shear and torsion stress of a solid section is paired with its limit. The
		/// limit is phiVc / (bw d), with phi already applied, plus 0.75 × 8 √f'c.
		/// </summary>
		public override (double Stress, double Limit) TorsionSectionLimit(double fc, double vu, double tu, double bw, double d, double h, double aoh, double ph, double phiVc) =>
			(Math.Sqrt(Math.Pow(vu / (bw * d), 2) + Math.Pow(tu * ph / (1.7 * aoh * aoh), 2)), phiVc / (bw * d) + 0.75 * 8 * SqrtFc(fc));

		public override string TorsionReference => Clause("22.7", "11.6", "11.3.10");
		#endregion

		#region Columns
		public override (double Stress, double Beta1) StressBlock(double fc) => (0.85 * fc, Beta1(fc));

		public override string InteractionReference => Clause("22.4", "10.3", "10.10");

		public override string ColumnSteelReference => Clause("10.6.1.1", "10.9.1", "10.9.1");

		public override string TieSpacingReference => Clause("25.7.2.1", "7.10.5.2", "7.6.5.2");

		/// <summary>
		/// Clear bar spacing is 1.5 bar diameters, never less than 1.5.
		/// </summary>
		public override double MinClearBarSpacing(double db) => Math.Max(1.5, 1.5 * db);

		public override string BarSpacingReference => Clause("25.2.3", "7.6.3", "6.6.5.2");

		public override string SpiralReference => Clause("25.7.3.3", "10.9.3", "10.9.4");

		/// <summary>
		/// For example, h = 20 gives 1.2.
		/// </summary>
		public override double MinimumEccentricity(double h) => 0.6 + 0.03 * h;

		public override double SlendernessLimit => 22.0;

		public override string SlendernessReference => Clause("6.2.5", "10.13.2", "10.15.2");
		#endregion

		#region Punching
		/// <summary>
		/// αs is 40 for an interior location, 30 for an edge and 20 for any other.
		/// </summary>
		protected static double AlphaS(PunchingLocation location) => location == PunchingLocation.Interior ? 40 : location == PunchingLocation.Edge ? 30 : 20;

		/// <summary>
		/// The size effect factor of two-way shear; 1 before ACI 318-19.
		/// </summary>
		protected virtual double PunchingSizeEffect(double d, bool neglect) => 1.0;

		public override Strength PunchingStress(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect)
		{
			double lambdaS = PunchingSizeEffect(d, neglectSizeEffect);
			double alphaS = AlphaS(location);
			// vc takes the least of 4, 2 + 4/β and 2 + αs d / bo. For example, β = 2 gives 4; an
			// interior column with d = 8 and bo = 120 gives ≈ 4.67, so 4 governs.
			double k = Math.Min(4.0, Math.Min(2 + 4 / beta, 2 + alphaS * d / bo));
			double vc = k * lambdaS * SqrtFc(fc);
			var details = new List<Detail>
			{
				D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("bo", bo, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT),
				D("αs (" + Core.Utility.EnumHelpers.GetNiceName(location) + ")", alphaS, ETUnit.UNITLESS_UNIT), D("vc", vc, ETUnit.STRESS_UNIT), D("φ", 0.75, ETUnit.UNITLESS_UNIT)
			};
			// λs is listed only when it reduces vc. Here PunchingSizeEffect returns 1, so that
			// needs an override.
			if (lambdaS < 1)
			{
				details.Add(D("λs", lambdaS, ETUnit.UNITLESS_UNIT));
			}
			return new Strength(0.75 * vc, 0.75, Clause("22.6.5.2", "11.12.2.1", "13.3.4.1"), details);
		}

		public override Strength PunchingStressReinforced(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect, bool studs, double av, double fyt, double s)
		{
			double lambdaS = PunchingSizeEffect(d, neglectSizeEffect);
			double alphaS = AlphaS(location);
			// Concrete stress is 2 √f'c under stirrups. Under studs it is the least of 3, 2 + 4/β
			// and 2 + αs d / bo. Both are scaled by λs.
			double vcLimit = (studs ? Math.Min(3.0, Math.Min(2 + 4 / beta, 2 + alphaS * d / bo)) : 2.0) * lambdaS * SqrtFc(fc);
			double vs = s > 0 ? av * fyt / (bo * s) : 0.0;
			double vnMax = (studs ? 8.0 : 6.0) * SqrtFc(fc);
			// vs = Av fyt / (bo s) is added, and the sum is capped at 6 √f'c for stirrups or 8
			// √f'c for studs.
			double vn = Math.Min(vcLimit + vs, vnMax);
			var details = new List<Detail>
			{
				D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("bo", bo, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT),
				D("αs (" + Core.Utility.EnumHelpers.GetNiceName(location) + ")", alphaS, ETUnit.UNITLESS_UNIT),
				D("Av/s", s > 0 ? av / s : 0.0, ETUnit.LENGTH_SMALL_UNIT), D("vc", vcLimit, ETUnit.STRESS_UNIT), D("vs", vs, ETUnit.STRESS_UNIT),
				D("vn,max", vnMax, ETUnit.STRESS_UNIT), D("φ", 0.75, ETUnit.UNITLESS_UNIT)
			};
			// The third clause argument also follows the reinforcement type.
			return new Strength(0.75 * vn, 0.75, Clause("22.6.6", "11.12.3", studs ? "13.3.8" : "13.3.9"), details);
		}

		public override Strength PunchingStressOutside(double fc, double d, double bo, bool neglectSizeEffect)
		{
			// Beyond the reinforced zone, vc is 2 λs √f'c.
			double vc = 2 * PunchingSizeEffect(d, neglectSizeEffect) * SqrtFc(fc);
			return new Strength(0.75 * vc, 0.75, Clause("22.6.6.1", "11.12.3.2", "13.3.7.4"), new[] { D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("vc,outer", vc, ETUnit.STRESS_UNIT) });
		}
		#endregion
	}
}
