/*
 * Checks one steel member against AISC 360 strengths and returns a MemberCheck of unity results.
 * Check sorts the section into one of five kinds, or returns a message for a non-steel material or
 * any other shape. It then builds a checker that holds the member, the parameters, the material's
 * Fy and E, and a growing result list. Run adds a slenderness warning and visits each station of
 * each used demand set. At each one, Station gets factored strengths from the axial, flexure and
 * shear methods and appends seven results; at the end Run keeps all of them or only the worst of
 * each type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Steel.SteelCheck
{
	/// <summary>
	/// Checks a steel member by AISC 360 (LRFD: phi Rn, ASD: Rn / Omega) at every station of the
	/// combinations of its method: axial tension (D2) and compression by flexural buckling (E3),
	/// flexure about both axes (F2/F3 and F6 for I shapes, F7 tubes, F8 pipes, F11 solid bars),
	/// shear (G2, G4, G5, G6), combined force (H1-1) and slenderness. Member axes: bending about
	/// z is about the section's x axis (depth along y); compression is positive.
	/// </summary>
	public sealed class SteelMemberChecker
	{
		/// <summary>
		/// Chosen once in Check from the section's interface. Every strength method switches on it,
		/// so a new shape kind needs a case in each of them.
		/// </summary>
		private enum Kind
		{
			IShape,
			Pipe,
			Tube,
			SolidRectangle,
			SolidRound
		}

		private readonly DesignMember mMember;
		private readonly SteelParameters mParameters;
		private readonly CancellationToken mCancel;
		private readonly ICrossSectionProperties mSection;
		private readonly Kind mKind;
		private readonly double mFy;
		private readonly double mE;
		private readonly bool mLRFD;
		private readonly string mCode;
		/// <summary>
		/// Station adds seven results per station (axial, slenderness, two flexure, two shear,
		/// interaction). Failed scans this list and Run filters it.
		/// </summary>
		private readonly List<CheckResult> mChecks = new List<CheckResult>();
		private readonly List<string> mWarnings = new List<string>();

		private SteelMemberChecker(DesignMember member, SteelParameters parameters, ISteel steel, ICrossSectionProperties section, Kind kind, CancellationToken cancel)
		{
			mMember = member;
			mParameters = parameters;
			mCancel = cancel;
			mSection = section;
			mKind = kind;
			mFy = steel.Fy;
			mE = steel.E;
			// LRFD specifications sit at even enum positions; when this is true, Factor returns
			// phi, and otherwise it returns 1/Omega.
			mLRFD = SteelCodes.IsLRFD(parameters.CodeType);
			mCode = "AISC 360-" + SteelCodes.Edition(parameters.CodeType);
		}

		public static MemberCheck Check(DesignMember member, SteelParameters parameters, CancellationToken cancel)
		{
			// The pattern both tests and casts, so steel is the ISteel whose Fy and E the checker
			// copies.
			if (!(member.Material is ISteel steel))
			{
				return new MemberCheck(member.ID, "Steel design needs a steel material.");
			}
			Kind kind;
			// Cases are tested in order, so a section that matches several interfaces takes the
			// first kind listed.
			switch (member.Section)
			{
				case I_IShape _:
					kind = Kind.IShape;
					break;
				case IPipe _:
					kind = Kind.Pipe;
					break;
				case IRectangularTube _:
					kind = Kind.Tube;
					break;
				case IRectangle _:
					kind = Kind.SolidRectangle;
					break;
				case ICircle _:
					kind = Kind.SolidRound;
					break;
				default:
					return new MemberCheck(member.ID, "Steel design covers I shapes, pipes, rectangular tubes and solid bars only.");
			}
			return new SteelMemberChecker(member, parameters, steel, (ICrossSectionProperties)member.Section, kind, cancel).Run();
		}

		private string Ref(string clause) => mCode + " " + clause;

		/// <summary>
		/// phi for LRFD, 1 / Omega for ASD.
		/// </summary>
		private double Factor(double phi, double omega) => mLRFD ? phi : 1.0 / omega;

		/// <summary>
		/// The smaller elastic modulus of the two faces governs. For example, SxPlus 100 and
		/// SxMinus 80 give 80.
		/// </summary>
		private double Sz => Math.Min(mSection.SxPlus, mSection.SxMinus);
		private double Sy => Math.Min(mSection.SyPlus, mSection.SyMinus);
		private double Tf => (mSection as I_IShape)?.FlangeThickness ?? 0.0;
		private double Tw => (mSection as I_IShape)?.WebThickness ?? 0.0;

		/// <summary>
		/// A set HSStdes takes the place of the section's own wall thickness. Only the pipe and
		/// tube branches read this value.
		/// </summary>
		private double WallThickness => mParameters.HSStdes ?? (mSection as IPipe)?.Thickness ?? (mSection as IRectangularTube)?.Thickness ?? 0.0;

		/// <summary>
		/// A ratio above UnitySuccessLimit stops the run only under CheckLevel.ToFailure, and every
		/// result so far is rescanned at each station.
		/// </summary>
		private bool Failed => mParameters.CheckLevel == CheckLevel.ToFailure && mChecks.Any(c => c.Unity.Ratio > mParameters.UnitySuccessLimit);

		private MemberCheck Run()
		{
			LocalSlendernessWarnings();
			// Demand sets without a parent case are always checked. Others are checked only when
			// their case is used under this design method, live load reduction and seismic
			// overstrength setting.
			foreach (var demands in mMember.Results.Where(d => d.Parent == null || d.Parent.IsUsedFor(mParameters.IsStrengthDesign, mParameters.LiveLoadReduction, mParameters.UseSeismicOverstrength)))
			{
				foreach (double offset in mMember.Stations(demands))
				{
					// Once the check has failed, this break ends the stations of the current set,
					// and each later set breaks at its first station, so no more results are
					// added.
					if (Failed)
					{
						break;
					}
					// Checked once per station, so a long run can be cancelled between stations;
					// the exception leaves Run without returning a MemberCheck.
					mCancel.ThrowIfCancellationRequested();
					Station(demands, offset);
				}
			}
			// In any other mode, each check type keeps its highest ratio. OrderByDescending is
			// stable, so on a tie the earliest result added wins.
			var kept = mParameters.CheckLevel == CheckLevel.All
				? mChecks
				: mChecks.GroupBy(c => c.Type).Select(g => g.OrderByDescending(c => c.Unity.Ratio).First()).ToList();
			return new MemberCheck(mMember.ID, kept, Enumerable.Empty<string>(), mWarnings);
		}

		private void LocalSlendernessWarnings()
		{
			double root = Math.Sqrt(mE / mFy);
			// Solid kinds fall through to false and never warn. Tubes use the larger of width and
			// depth, less three wall thicknesses.
			bool slender =
				mKind == Kind.IShape ? mSection.Width / (2 * Tf) > 0.56 * root || (mSection.Depth - 2 * Tf) / Tw > 1.49 * root
				: mKind == Kind.Pipe ? mSection.Depth / WallThickness > 0.11 * mE / mFy
				: mKind == Kind.Tube && Math.Max(mSection.Width, mSection.Depth) / WallThickness - 3 > 1.40 * root;
			if (slender)
			{
				mWarnings.Add("The section has slender elements for compression (" + Ref("Table B4.1a") + "); their effective area (E7) is not taken.");
			}
		}

		private void Station(MemberDemands demands, double offset)
		{
			// Every result of this station shares this point, which ties it to its demand case and
			// its offset.
			var point = new CheckPoint(demands.Parent, new MemberLocation(offset));
			double p = demands.ForceAt(MemberForce.Fx, offset);
			double mz = demands.ForceAt(MemberForce.Mz, offset);
			double my = demands.ForceAt(MemberForce.My, offset);

			double lz = mMember.Bracing.UnbracedLength(BraceLocation.Strong, offset);
			// The longer of the two lateral bracing spans governs buckling about y.
			double ly = Math.Max(mMember.Bracing.UnbracedLength(BraceLocation.TopLateral, offset), mMember.Bracing.UnbracedLength(BraceLocation.BottomLateral, offset));
			double klrZ = mMember.KFactors.Kz * lz / mSection.Rx;
			double klrY = mMember.KFactors.Ky * ly / mSection.Ry;
			// The larger slenderness governs both the compression strength and the slenderness
			// check. For example, KL/r of 60 about z and 90 about y gives 90.
			double klr = Math.Max(klrZ, klrY);

			// Zero axial force counts as compression, so p = 0 still produces a Compression
			// result, with zero demand.
			var axial = p >= 0 ? Compression(klr) : Tension();
			var axialUnity = axial.Check(Math.Abs(p), ETUnit.FORCE_UNIT).WithDetail("KL/r", klr, ETUnit.UNITLESS_UNIT);
			mChecks.Add(new CheckResult(p >= 0 ? CheckType.Compression : CheckType.Tension, point, axialUnity));

			// The limit is 300 when the force here is tension or either KFactors axis is marked as
			// tension; otherwise it is 200.
			bool tensionLimit = p < 0 || mMember.KFactors.IsYTension || mMember.KFactors.IsZTension;
			mChecks.Add(new CheckResult(CheckType.Slenderness, point, CheckUnity.FromDemand(klr, tensionLimit ? 300.0 : 200.0, ETUnit.UNITLESS_UNIT, Ref(tensionLimit ? "D1" : "E2"))
				.WithDetail("KL/r (z)", klrZ, ETUnit.UNITLESS_UNIT).WithDetail("KL/r (y)", klrY, ETUnit.UNITLESS_UNIT)));

			var strong = FlexureStrong(demands, offset, mz);
			var weak = FlexureWeak();
			mChecks.Add(new CheckResult(CheckType.StrongFlexure, point, strong.Check(Math.Abs(mz), ETUnit.MOMENT_UNIT)));
			mChecks.Add(new CheckResult(CheckType.WeakFlexure, point, weak.Check(Math.Abs(my), ETUnit.MOMENT_UNIT)));

			mChecks.Add(new CheckResult(CheckType.StrongShear, point, Shear(true).Check(Math.Abs(demands.ForceAt(MemberForce.Vy, offset)), ETUnit.FORCE_UNIT)));
			mChecks.Add(new CheckResult(CheckType.WeakShear, point, Shear(false).Check(Math.Abs(demands.ForceAt(MemberForce.Vz, offset)), ETUnit.FORCE_UNIT)));

			// A capacity of zero or less gives FailedRatio, unless the demand is also zero, in
			// which case the term adds nothing.
			double pr = axial.Capacity > 0 ? Math.Abs(p) / axial.Capacity : (p == 0 ? 0.0 : CheckUnity.FailedRatio);
			double mRatio = (strong.Capacity > 0 ? Math.Abs(mz) / strong.Capacity : (mz == 0 ? 0.0 : CheckUnity.FailedRatio))
				+ (weak.Capacity > 0 ? Math.Abs(my) / weak.Capacity : (my == 0 ? 0.0 : CheckUnity.FailedRatio));
			// For example, Pr/Pc = 0.3 with a moment sum of 0.5 takes H1-1a: 0.3 + 8/9 × 0.5 ≈
			// 0.744. Pr/Pc = 0.1 with the same moments takes H1-1b: 0.05 + 0.5 = 0.55.
			double ratio = pr >= 0.2 ? pr + 8.0 / 9.0 * mRatio : pr / 2 + mRatio;
			mChecks.Add(new CheckResult(CheckType.Interaction, point, new CheckUnity(ratio, ETUnit.UNITLESS_UNIT, Ref(pr >= 0.2 ? "H1-1a" : "H1-1b"), null)
				.WithDetail("Pr/Pc", pr, ETUnit.UNITLESS_UNIT).WithDetail("Mrz/Mcz + Mry/Mcy", mRatio, ETUnit.UNITLESS_UNIT)));
		}

		private Strength Tension()
		{
			double factor = Factor(0.90, 1.67);
			double pn = mFy * mSection.Area;
			return new Strength(factor * pn, factor, Ref("D2"), new Detail[] { new PhysicalDetail("Pn", pn, ETUnit.FORCE_UNIT) });
		}

		/// <summary>
		/// E3: Fcr = 0.658^(Fy/Fe) Fy up to KL/r = 4.71 sqrt(E/Fy), 0.877 Fe beyond.
		/// </summary>
		private Strength Compression(double klr)
		{
			double factor = Factor(0.90, 1.67);
			// A KL/r of zero makes Fe infinite, so Fy/Fe is 0 and Fcr equals Fy; the detail then
			// shows Fe as 0.
			double fe = klr > 0 ? Math.PI * Math.PI * mE / (klr * klr) : double.PositiveInfinity;
			// For example, E = 29000 and Fy = 50 put the limit at about 113.4. KL/r = 100 then
			// gives Fe ≈ 28.6 and Fcr = 0.658^1.747 × 50 ≈ 24.1.
			double fcr = klr <= 4.71 * Math.Sqrt(mE / mFy) ? Math.Pow(0.658, mFy / fe) * mFy : 0.877 * fe;
			double pn = fcr * mSection.Area;
			return new Strength(factor * pn, factor, Ref("E3"), new Detail[]
			{
				new PhysicalDetail("Fe", double.IsInfinity(fe) ? 0.0 : fe, ETUnit.STRESS_UNIT), new PhysicalDetail("Fcr", fcr, ETUnit.STRESS_UNIT), new PhysicalDetail("Pn", pn, ETUnit.FORCE_UNIT)
			});
		}

		/// <summary>
		/// F1-1 over the unbraced segment of the compression flange: 12.5 Mmax / (2.5 Mmax + 3 MA
		/// + 4 MB + 3 MC), unless Cb is given.
		/// </summary>
		private double Cb(MemberDemands demands, BraceLocation location, double offset)
		{
			if (mParameters.Cb.HasValue)
			{
				return mParameters.Cb.Value;
			}
			var (start, end) = mMember.Bracing.Segment(location, offset);
			double M(double x) => Math.Abs(demands.ForceAt(MemberForce.Mz, x));
			// Mmax samples 21 points: both ends and every twentieth of the segment. MA, MB and MC
			// are taken at the quarter points.
			double mMax = Enumerable.Range(0, 21).Select(i => M(start + (end - start) * i / 20.0)).Max();
			double denominator = 2.5 * mMax + 3 * M(start + (end - start) / 4) + 4 * M((start + end) / 2) + 3 * M(start + 3 * (end - start) / 4);
			// A uniform moment gives 12.5 M / 12.5 M = 1.0. A segment with no moment at all also
			// returns 1.0, rather than dividing by zero.
			return denominator > 0 ? 12.5 * mMax / denominator : 1.0;
		}

		private Strength FlexureStrong(MemberDemands demands, double offset, double mz)
		{
			double factor = Factor(0.90, 1.67);
			double mp = mFy * mSection.Zx;
			double mn;
			var details = new List<Detail>();
			string clause;
			switch (mKind)
			{
				case Kind.IShape:
				{
					// Positive mz takes the unbraced length of the bottom lateral bracing, and
					// negative or zero mz takes the top one; Cb uses the same side.
					var location = mz > 0 ? BraceLocation.BottomLateral : BraceLocation.TopLateral;
					double lb = mMember.Bracing.UnbracedLength(location, offset);
					double d = mSection.Depth, bf = mSection.Width, tf = Tf, tw = Tw;
					double ho = d - tf;
					// When the section does not give them, J and Cw fall back to thin-plate
					// estimates from the flange and web dimensions.
					double j = mSection.J ?? (2 * bf * Math.Pow(tf, 3) + (d - 2 * tf) * Math.Pow(tw, 3)) / 3;
					double cw = mSection.Cw ?? mSection.Iy * ho * ho / 4;
					double rts = Math.Sqrt(Math.Sqrt(mSection.Iy * cw) / Sz);
					double lp = 1.76 * mSection.Ry * Math.Sqrt(mE / mFy);
					double jc = j / (Sz * ho);
					double lr = 1.95 * rts * mE / (0.7 * mFy) * Math.Sqrt(jc + Math.Sqrt(jc * jc + 6.76 * Math.Pow(0.7 * mFy / mE, 2)));
					double cb = Cb(demands, location, offset);
					double ltb;
					// Lb falls in one of three ranges: full plastic moment up to Lp, a
					// straight-line drop toward 0.7 Fy Sz at Lr scaled by Cb, and elastic buckling
					// beyond that. The last two are capped at Mp.
					if (lb <= lp)
					{
						ltb = mp;
					}
					else if (lb <= lr)
					{
						ltb = Math.Min(mp, cb * (mp - (mp - 0.7 * mFy * Sz) * (lb - lp) / (lr - lp)));
					}
					else
					{
						double fcr = cb * Math.PI * Math.PI * mE / Math.Pow(lb / rts, 2) * Math.Sqrt(1 + 0.078 * jc * Math.Pow(lb / rts, 2));
						ltb = Math.Min(mp, fcr * Sz);
					}
					double lambda = bf / (2 * tf), lambdaP = 0.38 * Math.Sqrt(mE / mFy), lambdaR = 1.0 * Math.Sqrt(mE / mFy);
					// Compact flanges keep Mp. For slender flanges, kc is 4/sqrt(h/tw), held
					// between 0.35 and 0.76.
					double flb = lambda <= lambdaP ? mp
						: lambda <= lambdaR ? mp - (mp - 0.7 * mFy * Sz) * (lambda - lambdaP) / (lambdaR - lambdaP)
						: 0.9 * mE * Math.Max(0.35, Math.Min(0.76, 4 / Math.Sqrt((d - 2 * tf) / tw))) * Sz / (lambda * lambda);
					// The lower of the two limit states governs, while the clause label follows
					// flange compactness alone.
					mn = Math.Min(ltb, flb);
					clause = lambda <= lambdaP ? "F2" : "F3";
					details.Add(new PhysicalDetail("Lb", lb, ETUnit.LENGTH_LARGE_UNIT));
					details.Add(new PhysicalDetail("Lp", lp, ETUnit.LENGTH_LARGE_UNIT));
					details.Add(new PhysicalDetail("Lr", lr, ETUnit.LENGTH_LARGE_UNIT));
					details.Add(new PhysicalDetail("Cb", cb, ETUnit.UNITLESS_UNIT));
					break;
				}
				case Kind.Pipe:
					mn = PipeFlexure(mSection.Zx, Sz);
					clause = "F8";
					break;
				case Kind.Tube:
					mn = TubeFlexure(mSection.Width, mp, Sz);
					clause = "F7";
					break;
				case Kind.SolidRectangle:
				{
					var location = mz > 0 ? BraceLocation.BottomLateral : BraceLocation.TopLateral;
					double lb = mMember.Bracing.UnbracedLength(location, offset);
					double my = mFy * Sz;
					// This is Lb d / t². For example, Lb 100, depth 6 and width 1 give 600, which
					// is then compared with 0.08 E/Fy and 1.9 E/Fy.
					double slender = lb * mSection.Depth / (mSection.Width * mSection.Width);
					mn = slender <= 0.08 * mE / mFy ? Math.Min(mp, 1.6 * my)
						: slender <= 1.9 * mE / mFy ? Math.Min(mp, Cb(demands, location, offset) * (1.52 - 0.274 * slender * mFy / mE) * my)
						: Math.Min(mp, 1.9 * mE * Cb(demands, location, offset) / slender * Sz);
					clause = "F11";
					break;
				}
				default:
					// Solid round bars take yielding only, capped at 1.6 Fy S.
					mn = Math.Min(mp, 1.6 * mFy * Sz);
					clause = "F11";
					break;
			}
			details.Add(new PhysicalDetail("Mn", mn, ETUnit.MOMENT_UNIT));
			return new Strength(factor * mn, factor, Ref(clause), details);
		}

		private Strength FlexureWeak()
		{
			double factor = Factor(0.90, 1.67);
			double mn;
			string clause;
			switch (mKind)
			{
				case Kind.IShape:
				{
					// The weak-axis plastic moment is capped at 1.6 Fy Sy before flange buckling
					// lowers it.
					double mp = Math.Min(mFy * mSection.Zy, 1.6 * mFy * Sy);
					double lambda = mSection.Width / (2 * Tf), lambdaP = 0.38 * Math.Sqrt(mE / mFy), lambdaR = 1.0 * Math.Sqrt(mE / mFy);
					mn = lambda <= lambdaP ? mp
						: lambda <= lambdaR ? mp - (mp - 0.7 * mFy * Sy) * (lambda - lambdaP) / (lambdaR - lambdaP)
						: 0.69 * mE / (lambda * lambda) * Sy;
					clause = "F6";
					break;
				}
				case Kind.Pipe:
					mn = PipeFlexure(mSection.Zy, Sy);
					clause = "F8";
					break;
				case Kind.Tube:
					mn = TubeFlexure(mSection.Depth, mFy * mSection.Zy, Sy);
					clause = "F7";
					break;
				default:
					mn = Math.Min(mFy * mSection.Zy, 1.6 * mFy * Sy);
					clause = "F11";
					break;
			}
			return new Strength(factor * mn, factor, Ref(clause), new Detail[] { new PhysicalDetail("Mn", mn, ETUnit.MOMENT_UNIT) });
		}

		/// <summary>
		/// F8: plastic up to D/t = 0.07 E/Fy, (0.021 E/(D/t) + Fy) S up to 0.31 E/Fy, 0.33 E/(D/t) S
		/// beyond.
		/// </summary>
		private double PipeFlexure(double z, double s)
		{
			double dt = mSection.Depth / WallThickness;
			// For example, with E/Fy = 580, D/t up to 40.6 is plastic, up to 179.8 takes the
			// inelastic form, and above that is elastic.
			return dt <= 0.07 * mE / mFy ? mFy * z
				: dt <= 0.31 * mE / mFy ? (0.021 * mE / dt + mFy) * s
				: 0.33 * mE / dt * s;
		}

		/// <summary>
		/// F7: flange local buckling of the compression flange of width outside - 3t.
		/// </summary>
		private double TubeFlexure(double flangeWidth, double mp, double s)
		{
			double lambda = flangeWidth / WallThickness - 3;
			// Strong-axis calls pass the width as the compression flange and weak-axis calls pass
			// the depth. For example, a tube 10 wide with a 0.5 wall gives lambda = 17.
			return lambda <= 1.12 * Math.Sqrt(mE / mFy) ? mp : Math.Min(mp, mp - (mp - mFy * s) * (3.57 * lambda * Math.Sqrt(mFy / mE) - 4.0));
		}

		private Strength Shear(bool alongY)
		{
			double factor = Factor(0.90, 1.67);
			double vn;
			string clause;
			switch (mKind)
			{
				case Kind.IShape when alongY:
				{
					double h = mSection.Depth - 2 * Tf;
					double aw = mSection.Depth * Tw;
					double limit = 2.24 * Math.Sqrt(mE / mFy);
					// cv1 is 1 up to h/tw = 1.10 sqrt(5.34 E/Fy) and falls inversely beyond that.
					// Webs below 2.24 sqrt(E/Fy) also take phi 1.00 or Omega 1.50.
					double cv1 = h / Tw <= 1.10 * Math.Sqrt(5.34 * mE / mFy) ? 1.0 : 1.10 * Math.Sqrt(5.34 * mE / mFy) / (h / Tw);
					if (h / Tw <= limit)
					{
						factor = Factor(1.00, 1.50);
						cv1 = 1.0;
					}
					vn = 0.6 * mFy * aw * cv1;
					clause = "G2.1";
					break;
				}
				case Kind.IShape:
					vn = 0.6 * mFy * 2 * mSection.Width * Tf;
					clause = "G6";
					break;
				case Kind.Pipe:
				{
					double dt = mSection.Depth / WallThickness;
					// The member's full length is used as the shear span. The larger of the two
					// buckling stresses, capped at 0.6 Fy, acts on half the gross area.
					double fcr = Math.Min(0.6 * mFy, Math.Max(1.60 * mE / (Math.Sqrt(mMember.Length / mSection.Depth) * Math.Pow(dt, 1.25)), 0.78 * mE / Math.Pow(dt, 1.5)));
					vn = fcr * mSection.Area / 2;
					clause = "G5";
					break;
				}
				case Kind.Tube:
				{
					double t = WallThickness;
					// Each web height is the side parallel to the shear, less three wall
					// thicknesses, and both webs count.
					double h = (alongY ? mSection.Depth : mSection.Width) - 3 * t;
					double cv2 = h / t <= 1.10 * Math.Sqrt(5 * mE / mFy) ? 1.0 : 1.10 * Math.Sqrt(5 * mE / mFy) / (h / t);
					vn = 0.6 * mFy * 2 * h * t * cv2;
					clause = "G4";
					break;
				}
				case Kind.SolidRectangle:
					vn = 0.6 * mFy * mSection.Area / 1.5;
					clause = "G1";
					break;
				default:
					vn = 0.6 * mFy * mSection.Area * 0.75;
					clause = "G1";
					break;
			}
			return new Strength(factor * vn, factor, Ref(clause), new Detail[] { new PhysicalDetail("Vn", vn, ETUnit.FORCE_UNIT) });
		}
	}
}
