/*
 * Implements the ConcreteSpec formulas for CSA A23.3-14 through one shared instance. Inputs arrive
 * in ksi and inches. Each expression converts to MPa or mm only where a code coefficient is
 * dimensional, so results stay in the caller's units. Steel terms carry PhiS and concrete terms
 * carry PhiC inside the expressions. Each Strength is returned with a clause reference and named
 * details for reports.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// CSA A23.3-14: resistances with the material factors phi_c = 0.65 and phi_s = 0.85 (no
	/// strength reduction factor), the equivalent stress block alpha1, beta1, and shear by the
	/// simplified method. The SI equations are worked in MPa and mm and returned in kip and inch.
	/// </summary>
	public sealed class CSA2014Spec : ConcreteSpec
	{
		public static CSA2014Spec Instance { get; } = new CSA2014Spec();

		public const double PhiC = 0.65;
		public const double PhiS = 0.85;

		/// <summary>
		/// Multiplying by this gives MPa; RootFc divides by it to return to ksi.
		/// </summary>
		private const double MPaPerKsi = 6.894757;
		private const double MmPerIn = 25.4;

		private CSA2014Spec()
		{
		}

		public override string Name => "CSA A23.3-14";

		internal override string Clause(string aci318, string aci350, string csa) => Ref(csa);

		private static Detail D(string name, double value, ETUnit unit) => new PhysicalDetail(name, value, unit);

		private static double MPa(double ksi) => ksi * MPaPerKsi;

		/// <summary>
		/// sqrt(f'c) in MPa, at most 8 MPa (11.3.4, 13.3.4.2), given back as a stress in ksi.
		/// </summary>
		private static double RootFc(double fc) => Math.Min(Math.Sqrt(MPa(fc)), 8.0) / MPaPerKsi;

		/// <summary>
		/// For f'c = 4 ksi (27.58 MPa), alpha1 = 0.85 - 0.041 = 0.809; the 0.67 floor is reached at
		/// 120 MPa. Beta1 below gives 0.97 - 0.069 = 0.901 and reaches its floor at the same
		/// strength.
		/// </summary>
		public static double Alpha1(double fc) => Math.Max(0.67, 0.85 - 0.0015 * MPa(fc));

		public static double Beta1(double fc) => Math.Max(0.67, 0.97 - 0.0025 * MPa(fc));

		/// <summary>
		/// Takes the larger of 0.9 d and 0.72 h; with d = 20 and h = 24 this gives max(18, 17.28) =
		/// 18.
		/// </summary>
		private static double Dv(double d, double h) => Math.Max(0.9 * d, 0.72 * h);

		#region Slabs
		/// <summary>
		/// Zero steel or zero depth returns zero resistance before any division. Otherwise, a
		/// follows from the force balance PhiS As fy = alpha1 PhiC fc b a, and Mr is that steel
		/// force times the lever arm d - a/2.
		/// </summary>
		public override Strength Flexure(double fc, double fy, double b, double d, double As)
		{
			if (As <= 0 || d <= 0)
			{
				return new Strength(0.0, PhiS, Ref("10.1"), new[] { D("As", Math.Max(As, 0), ETUnit.AREA_SMALL_UNIT) });
			}
			double a = PhiS * As * fy / (Alpha1(fc) * PhiC * fc * b);
			double mr = PhiS * As * fy * (d - a / 2);
			return new Strength(mr, PhiS, Ref("10.1"), new[]
			{
				D("As", As, ETUnit.AREA_SMALL_UNIT), D("a", a, ETUnit.LENGTH_SMALL_UNIT), D("α1", Alpha1(fc), ETUnit.UNITLESS_UNIT), D("φs", PhiS, ETUnit.UNITLESS_UNIT), D("φc", PhiC, ETUnit.UNITLESS_UNIT)
			});
		}

		/// <summary>
		/// Null also when c/d would exceed 700 / (700 + fy) (10.5.2).
		/// </summary>
		public override double? RequiredFlexuralSteel(double mu, double fc, double fy, double b, double d)
		{
			// Solves Mr = mu for As. With k = alpha1 PhiC fc b, the block depth is a = d(1 -
			// sqrt(1 - 2 mu/(k d²))) and As = k a/(PhiS fy). A negative discriminant means no
			// steel area reaches mu, so the method returns null.
			if (mu <= 0)
			{
				return 0.0;
			}
			double k = Alpha1(fc) * PhiC * fc * b;
			double disc = 1 - 2 * mu / (k * d * d);
			if (disc < 0)
			{
				return null;
			}
			double As = k * d / (PhiS * fy) * (1 - Math.Sqrt(disc));
			// c is a/beta1. The limit uses fy in MPa; for example, fy = 60 ksi (413.7 MPa) gives
			// 700/1113.7 = 0.629.
			double c = PhiS * As * fy / k / Beta1(fc);
			return c / d > 700.0 / (700.0 + MPa(fy)) ? (double?)null : As;
		}

		public override double MinShrinkageRatio(double fy, EnvironmentalStructureParameters enviro) => 0.002;

		public override string MinShrinkageReference => Ref("7.8.1");

		/// <summary>
		/// The 0.2 coefficient is for stresses in MPa, so both f'c and fy are converted; the result
		/// scales with the full depth h.
		/// </summary>
		public override double FlexuralAsMin(double fc, double fy, double b, double d, double h) => 0.2 * Math.Sqrt(MPa(fc)) / MPa(fy) * b * h;

		/// <summary>
		/// The 500 mm cap is about 19.7 in.
		/// </summary>
		public override double MaxSlabBarSpacing(double h) => Math.Min(3 * h, 500.0 / MmPerIn);

		public override string MaxSpacingReference => Ref("7.4.1.2");

		public override Strength OneWaySlabShear(double fc, double b, double d, double h, double rhoW, bool neglectSizeEffect, bool highSeismic)
		{
			double dv = Dv(d, h);
			// Slabs up to 350 mm deep use 0.21. Deeper slabs use 230/(1000 + dv) with dv in mm;
			// for example, dv = 15 in (381 mm) gives 0.167.
			double beta = h * MmPerIn <= 350.0 ? 0.21 : 230.0 / (1000.0 + dv * MmPerIn);
			// RootFc turns f'c = 4 ksi into sqrt(27.58) = 5.25 MPa, returned as 0.762 ksi.
			// Concrete above 64 MPa is held at 8 MPa.
			double vc = PhiC * beta * RootFc(fc) * b * dv;
			return new Strength(vc, PhiC, Ref("11.3.4"), new[] { D("dv", dv, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT), D("Vc", vc, ETUnit.FORCE_UNIT), D("φc", PhiC, ETUnit.UNITLESS_UNIT) });
		}
		#endregion

		#region Beams
		public override Strength MemberShear(double fc, double fyt, double bw, double d, double h, double rhoW, double av, double s, double nu, double ag, bool neglectSizeEffect, bool highSeismic)
		{
			double dv = Dv(d, h);
			// Minimum stirrups count only when the spacing is positive and Av reaches
			// MinShearReinforcement. They switch beta to 0.18; otherwise the size-effect formula
			// applies.
			bool minimum = s > 0 && av >= MinShearReinforcement(fc, fyt, bw, s);
			double beta = minimum ? 0.18 : 230.0 / (1000.0 + dv * MmPerIn);
			double vc = PhiC * beta * RootFc(fc) * bw * dv;
			// Theta is fixed at 35°, so cot theta is about 1.428.
			double cotTheta = 1.0 / Math.Tan(35.0 * Math.PI / 180.0);
			double vs = s > 0 ? PhiS * av * fyt * dv * cotTheta / s : 0.0;
			// When Vc + Vs exceeds this crushing limit, a text detail records the cap and Vr is
			// clamped to it.
			double vrMax = 0.25 * PhiC * fc * bw * dv;
			var details = new List<Detail> { D("dv", dv, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT), D("Vc", vc, ETUnit.FORCE_UNIT), D("Vs", vs, ETUnit.FORCE_UNIT) };
			double vr = vc + vs;
			if (vr > vrMax)
			{
				details.Add(new TextDetail("Vr is limited to 0.25 φc f'c bw dv (" + Ref("11.3.3") + ")"));
				vr = vrMax;
			}
			return new Strength(vr, PhiC, Ref("11.3.3"), details);
		}

		public override double MinShearReinforcement(double fc, double fyt, double bw, double s) => 0.06 * Math.Sqrt(MPa(fc)) / MPa(fyt) * bw * s;

		public override string MinShearReinforcementReference => Ref("11.2.8.2");

		public override double MinShearReinforcementThreshold(double fc, double bw, double d, double h, double phiVc) => phiVc;

		public override double MaxStirrupSpacing(double fc, double bw, double d, double h, double vu, double vs)
		{
			double dv = Dv(d, h);
			// When vu exceeds 0.125 PhiC fc bw dv, the limits halve: 0.35 dv or 300 mm instead of
			// 0.7 dv or 600 mm (about 23.6 in).
			return vu > 0.125 * PhiC * fc * bw * dv ? Math.Min(0.35 * dv, 300.0 / MmPerIn) : Math.Min(0.7 * dv, 600.0 / MmPerIn);
		}

		public override string MaxStirrupSpacingReference => Ref("11.3.8");

		public override double TorsionThreshold(double fc, double acp, double pcp) => 0.25 * 0.38 * PhiC * RootFc(fc) * acp * acp / pcp;

		/// <summary>
		/// Takes Ao as 0.85 Aoh and theta as 35°. A non-positive spacing gives no torsion strength.
		/// </summary>
		public override double TorsionStrength(double aoh, double at, double fyt, double s) =>
			s > 0 ? 2 * 0.85 * aoh * PhiS * at * fyt / Math.Tan(35.0 * Math.PI / 180.0) / s : 0.0;

		/// <summary>
		/// Combines the shear stress over bw dv with the torsion stress tu ph/(1.7 Aoh²) as a root
		/// sum of squares. The limit is 0.25 PhiC f'c.
		/// </summary>
		public override (double Stress, double Limit) TorsionSectionLimit(double fc, double vu, double tu, double bw, double d, double h, double aoh, double ph, double phiVc) =>
			(Math.Sqrt(Math.Pow(vu / (bw * Dv(d, h)), 2) + Math.Pow(tu * ph / (1.7 * aoh * aoh), 2)), 0.25 * PhiC * fc);

		public override string TorsionReference => Ref("11.3.10");
		#endregion

		#region Columns
		public override (double Stress, double Beta1) StressBlock(double fc) => (Alpha1(fc) * PhiC * fc, Beta1(fc));

		public override double SteelFactor => PhiS;

		public override double UltimateStrain => 0.0035;

		/// <summary>
		/// Returns 1.0 because StressBlock and SteelFactor already include the material factors.
		/// </summary>
		public override double AxialFlexurePhi(double epsT, double fy, bool spiral) => 1.0;

		public override string InteractionReference => Ref("10.1");

		public override string ColumnSteelReference => Ref("10.9.1");

		public override string TieSpacingReference => Ref("7.6.5.2");

		public override double MinClearBarSpacing(double db) => Math.Max(1.4 * db, 30.0 / MmPerIn);

		public override string BarSpacingReference => Ref("6.6.5.2");

		public override string SpiralReference => Ref("10.9.4");

		/// <summary>
		/// 15 mm plus 3 % of h; for example, h = 20 in gives 0.59 + 0.60 = 1.19 in.
		/// </summary>
		public override double MinimumEccentricity(double h) => 15.0 / MmPerIn + 0.03 * h;

		public override double SlendernessLimit => 22.0;

		public override string SlendernessReference => Ref("10.15.2");
		#endregion

		#region Punching
		/// <summary>
		/// Interior gives 4, edge gives 3, and any other location gives 2.
		/// </summary>
		private static double AlphaS(PunchingLocation location) => location == PunchingLocation.Interior ? 4 : location == PunchingLocation.Edge ? 3 : 2;

		/// <summary>
		/// 1300 / (1000 + d) when d exceeds 300 mm (13.3.4.3).
		/// </summary>
		private static double DepthFactor(double d) => d * MmPerIn > 300.0 ? 1300.0 / (1000.0 + d * MmPerIn) : 1.0;

		public override Strength PunchingStress(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect)
		{
			double alphaS = AlphaS(location);
			// Takes the least of (1 + 2/beta)·0.19, alphaS d/bo + 0.19 and 0.38. A square column
			// (beta = 1) gives 0.57 for the first term, so the perimeter term or the 0.38 cap
			// governs.
			double k = Math.Min((1 + 2 / beta) * 0.19, Math.Min(alphaS * d / bo + 0.19, 0.38));
			// The result is a stress in ksi. With d = 16 in (406.4 mm), DepthFactor is 1300/1406.4
			// = 0.924.
			double vc = k * PhiC * RootFc(fc) * DepthFactor(d);
			return new Strength(vc, PhiC, Ref("13.3.4.1"), new[]
			{
				D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("bo", bo, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT),
				D("αs (" + Core.Utility.EnumHelpers.GetNiceName(location) + ")", alphaS, ETUnit.UNITLESS_UNIT), D("vc", vc, ETUnit.STRESS_UNIT), D("φc", PhiC, ETUnit.UNITLESS_UNIT)
			});
		}

		public override Strength PunchingStressReinforced(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect, bool studs, double av, double fyt, double s)
		{
			double root = PhiC * RootFc(fc);
			// With studs, concrete takes 0.28 and the cap is 0.75 times PhiC sqrt(f'c); otherwise
			// the factors are 0.19 and 0.55.
			double vc = (studs ? 0.28 : 0.19) * root;
			// Spreads the stirrup force over the perimeter bo times the spacing s. A zero spacing
			// adds no steel.
			double vs = s > 0 ? PhiS * av * fyt / (bo * s) : 0.0;
			double vrMax = (studs ? 0.75 : 0.55) * root;
			return new Strength(Math.Min(vc + vs, vrMax), PhiC, Ref(studs ? "13.3.8" : "13.3.9"), new[]
			{
				D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("bo", bo, ETUnit.LENGTH_SMALL_UNIT), D("β", beta, ETUnit.UNITLESS_UNIT),
				D("Av/s", s > 0 ? av / s : 0.0, ETUnit.LENGTH_SMALL_UNIT), D("vc", vc, ETUnit.STRESS_UNIT), D("vs", vs, ETUnit.STRESS_UNIT), D("vr,max", vrMax, ETUnit.STRESS_UNIT)
			});
		}

		public override Strength PunchingStressOutside(double fc, double d, double bo, bool neglectSizeEffect)
		{
			// Outside the reinforced zone, only 0.19 PhiC sqrt(f'c) counts, with no depth factor.
			double vc = 0.19 * PhiC * RootFc(fc);
			return new Strength(vc, PhiC, Ref("13.3.7.4"), new[] { D("d", d, ETUnit.LENGTH_SMALL_UNIT), D("vc,outer", vc, ETUnit.STRESS_UNIT) });
		}
		#endregion
	}
}
