/*
 * Checks one round or rectangular solid wood member against every demand set whose combination
 * suits the chosen design method, and returns all results or only the governing ones. Check
 * screens the material and section first; then a one-shot instance runs. For each combination,
 * AdjustedValues derives the design values once, and Station evaluates each station with those
 * values, appending to the shared mChecks list. Every factor passes through Factor, so a user
 * override or ignore replaces the calculated value wherever that factor is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Model;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Wood.WoodCheck
{
	/// <summary>
	/// Checks a solid wood member (round piles and poles, rectangular sawn members) by the NDS:
	/// adjusted design values (ASD with the load duration factor of the combination, LRFD with KF,
	/// phi and the time effect factor), then axial compression with the column stability factor,
	/// tension on the net section, bending with the beam stability factor, shear, combined
	/// bending and axial force (3.9.1, 3.9.2) and le/d at every station.
	/// </summary>
	public sealed class WoodMemberChecker
	{
		private readonly DesignMember mMember;
		private readonly WoodParameters mParameters;
		private readonly CancellationToken mCancel;
		private readonly ISolidWood mWood;
		private readonly bool mRound;
		private readonly bool mPile;
		private readonly double mDepth;
		private readonly double mWidth;
		private readonly string mCode;
		/// <summary>
		/// Collects every result of all combinations and stations. Failed and the final filtering
		/// in Run both read it, so an instance serves one run only.
		/// </summary>
		private readonly List<CheckResult> mChecks = new List<CheckResult>();

		private WoodMemberChecker(DesignMember member, WoodParameters parameters, ISolidWood wood, CancellationToken cancel)
		{
			mMember = member;
			mParameters = parameters;
			mCancel = cancel;
			mWood = wood;
			mRound = member.Section is ICircle;
			mPile = wood is IPilesAndPoles;
			var properties = (ICrossSectionProperties)member.Section;
			// For a circle both depth and width are the diameter, so formulas that take a width
			// still get a size for round members.
			mDepth = member.Section is ICircle circle ? circle.Diameter : properties.Depth;
			mWidth = member.Section is ICircle c2 ? c2.Diameter : properties.Width;
			mCode = "NDS " + WoodCodes.Edition(parameters.CodeType);
		}

		public static MemberCheck Check(DesignMember member, WoodParameters parameters, CancellationToken cancel)
		{
			// Only these two screens return a message instead of results; all code past them
			// assumes an ISolidWood and a circle or rectangle.
			if (!(member.Material is ISolidWood wood))
			{
				return new MemberCheck(member.ID, "Wood design needs a solid wood material with design values.");
			}
			if (!(member.Section is ICircle || member.Section is IRectangle))
			{
				return new MemberCheck(member.ID, "Wood design covers round and rectangular solid sections only.");
			}
			return new WoodMemberChecker(member, parameters, wood, cancel).Run();
		}

		private string Ref(string clause) => mCode + " " + clause;

		private bool LRFD => WoodCodes.IsLRFD(mParameters.CodeType);

		/// <summary>
		/// Gross area: a diameter of 12 gives π·144/4 ≈ 113.1, and a 3.5 by 11.25 rectangle gives
		/// 39.375.
		/// </summary>
		private double Area => mRound ? Math.PI * mDepth * mDepth / 4 : mDepth * mWidth;

		/// <summary>
		/// Bolt holes through the width at one section.
		/// </summary>
		private double NetArea => mParameters.Configuration.UseBoltHoleReduction
			? Area - mParameters.Configuration.NumBolts * mParameters.Configuration.BoltHoleDiameter * mWidth
			: Area;

		/// <summary>
		/// Section modulus is πd³/32 for round sections, the same about both axes. Otherwise it is
		/// w·d²/6 about z and d·w²/6 about y.
		/// </summary>
		private double S(bool aboutZ) => mRound ? Math.PI * Math.Pow(mDepth, 3) / 32 : (aboutZ ? mWidth * mDepth * mDepth : mDepth * mWidth * mWidth) / 6;

		/// <summary>
		/// The side of a square of the same area, for the stability of round members (3.7.3).
		/// </summary>
		private double StabilityDimension(bool aboutZ) => mRound ? mDepth * Math.Sqrt(Math.PI) / 2 : aboutZ ? mDepth : mWidth;

		/// <summary>
		/// An Override returns its value, Ignore returns 1, and Calculate returns the given value.
		/// </summary>
		private double Factor(CFactor factor, double calculated) => mParameters.CData.Factors.Info(factor).Apply(calculated);

		/// <summary>
		/// True only under CheckLevel.ToFailure, once any stored ratio exceeds UnitySuccessLimit.
		/// </summary>
		private bool Failed => mParameters.CheckLevel == CheckLevel.ToFailure && mChecks.Any(c => c.Unity.Ratio > mParameters.UnitySuccessLimit);

		private MemberCheck Run()
		{
			// Demands without a parent combination are always checked. Others are checked only
			// when their combination fits the strength or allowable choice, the live load
			// reduction and the seismic overstrength settings.
			foreach (var demands in mMember.Results.Where(d => d.Parent == null || d.Parent.IsUsedFor(mParameters.IsStrengthDesign, mParameters.LiveLoadReduction, mParameters.UseSeismicOverstrength)))
			{
				// Adjusted values depend only on the combination, so they are built once per
				// demand set.
				var values = new AdjustedValues(this, demands.Parent);
				foreach (double offset in mMember.Stations(demands))
				{
					if (Failed)
					{
						// This leaves only the current combination's loop, but Failed stays true,
						// so each later combination stops before its first station.
						break;
					}
					mCancel.ThrowIfCancellationRequested();
					Station(demands, offset, values);
				}
			}
			// Unless All is chosen, only the highest ratio of each check type is kept;
			// OrderByDescending is stable, so ties keep the earliest result.
			var kept = mParameters.CheckLevel == CheckLevel.All
				? mChecks
				: mChecks.GroupBy(c => c.Type).Select(g => g.OrderByDescending(c => c.Unity.Ratio).First()).ToList();
			return new MemberCheck(mMember.ID, kept, Enumerable.Empty<string>(), Enumerable.Empty<string>());
		}

		/// <summary>
		/// The design values of a combination before the stability factors: reference values times
		/// CD (ASD) or KF phi lambda (LRFD) and the factors of the service conditions.
		/// </summary>
		private sealed class AdjustedValues
		{
			public AdjustedValues(WoodMemberChecker c, ParentCombination parent)
			{
				var p = c.mParameters;
				var data = p.CData;
				// Wet service reduces values only for non-pile wood.
				bool wet = data.MoistureCondition == WoodMoisture.Wet && !c.mPile;
				// The temperature factor is 1.0 up to 100F. Above that it is 0.9 for tension and
				// E, and for the other values 0.8 (0.7 wet) up to 125F and 0.7 (0.5 wet) above.
				double Ct(bool tensionOrE) => data.Temperature == WoodTemp.UpTo100F ? 1.0
					: tensionOrE ? 0.9
					: data.Temperature == WoodTemp.From100To125F ? (wet ? 0.7 : 0.8) : (wet ? 0.5 : 0.7);
				// Applies to piles only: kiln dried 0.90, Boulton dried 0.95, steam conditioned
				// 0.85, air dried 1.0.
				double cct = c.Factor(CFactor.Cct, !c.mPile ? 1.0
					: p.ConditionTreatment == ConditionTreatment.KilnDried ? 0.90 : p.ConditionTreatment == ConditionTreatment.BoultonDried ? 0.95
					: p.ConditionTreatment == ConditionTreatment.SteamConditioned ? 0.85 : 1.0);
				int n = p.PolePileGroupCount;
				// For n of 2, 3 and 4 or more, compression uses 1.06, 1.09 and 1.11, and bending
				// uses 1.05, 1.07 and 1.08. Both factors share the Cls option, so an override sets
				// both to one value.
				double clsC = c.Factor(CFactor.Cls, !c.mPile || n < 2 ? 1.0 : n == 2 ? 1.06 : n == 3 ? 1.09 : 1.11);
				double clsB = c.Factor(CFactor.Cls, !c.mPile || n < 2 ? 1.0 : n == 2 ? 1.05 : n == 3 ? 1.07 : 1.08);
				// For example, a 16 deep rectangle gives (12/16)^(1/9) ≈ 0.968.
				double cf = c.Factor(CFactor.CF, c.mRound ? (c.mDepth > 13.5 ? Math.Pow(13.5 / c.mDepth, 1.0 / 9.0) : 1.0) : (c.mDepth > 12.0 ? Math.Pow(12.0 / c.mDepth, 1.0 / 9.0) : 1.0));
				double ci = c.Factor(CFactor.Cincising, 1.0);
				// The wet factor is used only when wet is true; Ft passes 1.0, so moisture changes
				// tension only through an override.
				double cm(double wetFactor) => c.Factor(CFactor.CM, wet ? wetFactor : 1.0);
				double ctemp(bool tensionOrE) => c.Factor(CFactor.Ctemp, Ct(tensionOrE));

				// With no parent the list is empty, which gives 0.6 under LRFD and 1.0 under ASD
				// below.
				var sources = parent?.Cases.Where(x => x.Factor != 0).Select(x => x.Source).ToList() ?? new List<LoadSource>();
				bool lateral = sources.Any(s => s.IsWind() || s.IsSeismic());
				bool transient = sources.Any(s => s == LoadSource.Live_Loads || s == LoadSource.Snow_Loads || s == LoadSource.Roof_Live_Loads || s == LoadSource.Rain_Loads);
				// Wind or seismic governs first, then the shortest transient load. For example,
				// dead plus snow gives CD 1.15 or λ 0.8, and dead alone gives 0.9 or 0.6.
				double time = c.LRFD
					? (lateral ? 1.0 : transient ? 0.8 : 0.6)
					: (lateral ? 1.6 : sources.Contains(LoadSource.Roof_Live_Loads) || sources.Contains(LoadSource.Rain_Loads) ? 1.25
						: sources.Contains(LoadSource.Snow_Loads) ? 1.15 : sources.Contains(LoadSource.Live_Loads) || parent == null ? 1.0 : 0.9);
				TimeFactor = time;
				// For example, Fb under LRFD with live load gives 2.54·0.85·0.8 ≈ 1.727.
				double k(double kf, double phi) => c.LRFD ? kf * phi * time : time;

				FbStar = c.mWood.Fb * k(2.54, 0.85) * cm(0.85) * ctemp(false) * cf * ci * c.Factor(CFactor.Cfu, 1.0) * c.Factor(CFactor.Cr, 1.0) * c.Factor(CFactor.Cc, 1.0)
					* c.Factor(CFactor.CI, 1.0) * c.Factor(CFactor.CV, 1.0) * cct * clsB;
				// A tension value set in the parameters replaces the material's Ft.
				Ft = (p.Ft ?? c.mWood.Ft) * k(2.70, 0.80) * cm(1.0) * ctemp(true) * ci * cct;
				Fv = c.mWood.Fv * k(2.88, 0.75) * cm(0.97) * ctemp(false) * ci * cct * c.Factor(CFactor.Cvr, 1.0);
				FcStar = c.mWood.Fc * k(2.40, 0.90) * cm(0.8) * ctemp(false) * ci * cct * clsC * c.Factor(CFactor.Ccs, 1.0);
				// Emin gets no time factor; LRFD multiplies by 1.76·0.85 = 1.496.
				EminPrime = c.mWood.Emin * (c.LRFD ? 1.76 * 0.85 : 1.0) * cm(0.9) * ctemp(true) * c.Factor(CFactor.Cincising, 1.0) * c.Factor(CFactor.CT, 1.0);
			}

			/// <summary>
			/// CD (ASD) or lambda (LRFD).
			/// </summary>
			public double TimeFactor { get; }
			public double FbStar { get; }
			public double Ft { get; }
			public double Fv { get; }
			public double FcStar { get; }
			public double EminPrime { get; }
		}

		/// <summary>
		/// NDS 3.7.1: CP = (1 + a) / 2c - sqrt(((1 + a) / 2c)^2 - a / c), a = FcE / Fc*, c = 0.85 for
		/// round piles and poles, 0.8 for sawn lumber.
		/// </summary>
		private static double StabilityFactor(double ratio, double c) =>
			(1 + ratio) / (2 * c) - Math.Sqrt(Math.Pow((1 + ratio) / (2 * c), 2) - ratio / c);

		/// <summary>
		/// The effective unbraced length of a bending member of Table 3.3.3.
		/// </summary>
		private double BeamEffectiveLength(double lu)
		{
			// The table switches form at lu/d = 7. For example, uniform load with lu 120 and d
			// 11.25 gives a ratio of 10.7, so le = 1.63·120 + 33.75 = 229.35.
			double ratio = lu / mDepth;
			// A cantilever uses this row whatever the loading pattern; simple and continuous spans
			// share the rows below.
			if (mParameters.BeamType == WoodBeamType.Cantilever)
			{
				return ratio < 7 ? 1.33 * lu : 0.90 * lu + 3 * mDepth;
			}
			switch (mParameters.LoadingPattern)
			{
				case LoadingPattern.Uniform:
					return ratio < 7 ? 2.06 * lu : 1.63 * lu + 3 * mDepth;
				case LoadingPattern.ConcentratedAtCenter:
					return ratio < 7 ? 1.80 * lu : 1.37 * lu + 3 * mDepth;
				case LoadingPattern.EqualLoadsAtThirdPoints:
					return 1.68 * lu;
				// AnyLoad falls back to the uniform-load row.
				default:
					return ratio < 7 ? 2.06 * lu : 1.63 * lu + 3 * mDepth;
			}
		}

		private void Station(MemberDemands demands, double offset, AdjustedValues v)
		{
			var point = new CheckPoint(demands.Parent, new MemberLocation(offset));
			// Positive axial force takes the compression branch, and so does zero, with fc = 0.
			double p = demands.ForceAt(MemberForce.Fx, offset);
			double mz = demands.ForceAt(MemberForce.Mz, offset);
			double my = demands.ForceAt(MemberForce.My, offset);
			// A round section bends about its resultant moment, so fb2 is zero for it.
			double fb1 = mRound ? Math.Sqrt(mz * mz + my * my) / S(true) : Math.Abs(mz) / S(true);
			double fb2 = mRound ? 0.0 : Math.Abs(my) / S(false);

			double leZ = mMember.KFactors.Kz * mMember.Bracing.UnbracedLength(BraceLocation.Strong, offset);
			// The weak-axis column length uses the longer of the top and bottom lateral unbraced
			// lengths.
			double leY = mMember.KFactors.Ky * Math.Max(mMember.Bracing.UnbracedLength(BraceLocation.TopLateral, offset), mMember.Bracing.UnbracedLength(BraceLocation.BottomLateral, offset));
			double slenderZ = leZ / StabilityDimension(true), slenderY = leY / StabilityDimension(false);
			// A zero unbraced length makes FcE infinite, and CP is then 1.
			double fcE1 = slenderZ > 0 ? 0.822 * v.EminPrime / (slenderZ * slenderZ) : double.PositiveInfinity;
			double fcE2 = slenderY > 0 ? 0.822 * v.EminPrime / (slenderY * slenderY) : double.PositiveInfinity;
			double fcE = Math.Min(fcE1, fcE2);
			// CP uses c = 0.85 only for a round pile. For example, FcE/Fc* = 1 with c = 0.8 gives
			// 1.25 − √0.3125 ≈ 0.691.
			double cp = Factor(CFactor.CP, double.IsInfinity(fcE) ? 1.0 : StabilityFactor(fcE / v.FcStar, mPile && mRound ? 0.85 : 0.8));
			double fcPrime = v.FcStar * cp;

			double limit = mParameters.CData.SlendernessLimitIncrease ? 75.0 : 50.0;
			mChecks.Add(new CheckResult(CheckType.Slenderness, point, CheckUnity.FromDemand(Math.Max(slenderZ, slenderY), limit, ETUnit.UNITLESS_UNIT, Ref("3.7.1.4"))
				.WithDetail("le/d (z)", slenderZ, ETUnit.UNITLESS_UNIT).WithDetail("le/d (y)", slenderY, ETUnit.UNITLESS_UNIT)));

			// The sign of mz picks which face's lateral bracing governs beam stability.
			double lu = mMember.Bracing.UnbracedLength(mz > 0 ? BraceLocation.BottomLateral : BraceLocation.TopLateral, offset);
			double cl = 1.0, fbE = double.PositiveInfinity;
			// CL applies only to rectangles deeper than wide with a nonzero unbraced length;
			// otherwise CL stays 1 and fbE stays infinite.
			if (!mRound && mDepth > mWidth && lu > 0)
			{
				double rb = Math.Sqrt(BeamEffectiveLength(lu) * mDepth / (mWidth * mWidth));
				fbE = 1.20 * v.EminPrime / (rb * rb);
				double a = fbE / v.FbStar;
				cl = (1 + a) / 1.9 - Math.Sqrt(Math.Pow((1 + a) / 1.9, 2) - a / 0.95);
			}
			cl = Factor(CFactor.CL, cl);
			// Only strong-axis bending is reduced by CL.
			double fb1Prime = v.FbStar * cl, fb2Prime = v.FbStar;

			string detailTime = LRFD ? "λ" : "CD";
			if (p >= 0)
			{
				double fc = p / Area;
				mChecks.Add(new CheckResult(CheckType.Compression, point, CheckUnity.FromDemand(fc, fcPrime, ETUnit.STRESS_UNIT, Ref(mPile ? "6.3" : "3.7"))
					.WithDetail("CP", cp, ETUnit.UNITLESS_UNIT).WithDetail(detailTime, v.TimeFactor, ETUnit.UNITLESS_UNIT).WithDetail("Fc*", v.FcStar, ETUnit.STRESS_UNIT)));
				// When fc reaches FcE1 or FcE2, or fc/FcE2 + (fb1/FbE)² reaches 1, the check
				// reports FailedRatio; the formula's denominators would be zero or negative there.
				double ratio = fc >= fcE1 || fc >= fcE2 || (fb1 > 0 && !double.IsInfinity(fbE) && fc / fcE2 + Math.Pow(fb1 / fbE, 2) >= 1)
					? CheckUnity.FailedRatio
					: Math.Pow(fc / fcPrime, 2) + fb1 / (fb1Prime * (1 - fc / fcE1))
						+ fb2 / (fb2Prime * (1 - fc / fcE2 - (double.IsInfinity(fbE) ? 0.0 : Math.Pow(fb1 / fbE, 2))));
				mChecks.Add(new CheckResult(CheckType.Interaction, point, new CheckUnity(ratio, ETUnit.UNITLESS_UNIT, Ref("3.9.2"), null)
					.WithDetail("fc", fc, ETUnit.STRESS_UNIT).WithDetail("fb1", fb1, ETUnit.STRESS_UNIT).WithDetail("fb2", fb2, ETUnit.STRESS_UNIT)));
			}
			else
			{
				double ft = -p / NetArea;
				mChecks.Add(new CheckResult(CheckType.Tension, point, CheckUnity.FromDemand(ft, v.Ft, ETUnit.STRESS_UNIT, Ref("3.8"))
					.WithDetail("An", NetArea, ETUnit.AREA_SMALL_UNIT).WithDetail(detailTime, v.TimeFactor, ETUnit.UNITLESS_UNIT)));
				// Bending in the tension interaction is divided by Fb* without CL.
				double ratio = ft / v.Ft + fb1 / v.FbStar + fb2 / v.FbStar;
				mChecks.Add(new CheckResult(CheckType.Interaction, point, new CheckUnity(ratio, ETUnit.UNITLESS_UNIT, Ref("3.9.1"), null)
					.WithDetail("ft", ft, ETUnit.STRESS_UNIT).WithDetail("fb1", fb1, ETUnit.STRESS_UNIT).WithDetail("fb2", fb2, ETUnit.STRESS_UNIT)));
			}

			mChecks.Add(new CheckResult(CheckType.StrongFlexure, point, CheckUnity.FromDemand(fb1, fb1Prime, ETUnit.STRESS_UNIT, Ref("3.3"))
				.WithDetail("CL", cl, ETUnit.UNITLESS_UNIT).WithDetail(detailTime, v.TimeFactor, ETUnit.UNITLESS_UNIT)));
			if (!mRound)
			{
				mChecks.Add(new CheckResult(CheckType.WeakFlexure, point, CheckUnity.FromDemand(fb2, fb2Prime, ETUnit.STRESS_UNIT, Ref("3.3"))));
			}

			// Peak over average shear is 3/2 for rectangles and 4/3 for circles, applied on the
			// gross area.
			double shapeFactor = mRound ? 4.0 / 3.0 : 1.5;
			mChecks.Add(new CheckResult(CheckType.StrongShear, point, CheckUnity.FromDemand(shapeFactor * Math.Abs(demands.ForceAt(MemberForce.Vy, offset)) / Area, v.Fv, ETUnit.STRESS_UNIT, Ref("3.4"))));
			mChecks.Add(new CheckResult(CheckType.WeakShear, point, CheckUnity.FromDemand(shapeFactor * Math.Abs(demands.ForceAt(MemberForce.Vz, offset)) / Area, v.Fv, ETUnit.STRESS_UNIT, Ref("3.4"))));
		}
	}
}
