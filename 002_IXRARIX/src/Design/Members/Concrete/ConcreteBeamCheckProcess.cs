/*
 * Checks a rectangular concrete beam at each station between its support faces, for each result
 * set in use. TryConstruct turns away members it cannot check. CalculateUnity then adds bar-fit
 * warnings, calls Station for every station, and reduces the collected results. Station finds the
 * tension face, the effective depth and the region's stirrups, then adds flexure, minimum steel,
 * torsion, shear and stirrup checks to the shared mChecks list. Torsion is worked out before shear
 * so that the stirrup area torsion uses can be taken off the shear strength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// Checks a rectangular concrete (grade) beam along its length: flexure with the bars of the
	/// face in tension (Mz positive puts the bottom in tension), shear with the stirrups of the
	/// region less what torsion needs, torsion, the minimum longitudinal steel, and the minimum
	/// area and largest spacing of stirrups. Stations within the supports are skipped; within d of
	/// a support face the shear at d may be used.
	/// </summary>
	public sealed class ConcreteBeamCheckProcess
	{
		public static IReadOnlyList<CheckType> LimitStates { get; } = new[]
		{
			CheckType.StrongFlexure, CheckType.StrongShear, CheckType.Torsion, CheckType.MinLongSteel, CheckType.MinTransArea, CheckType.MinTransSpacing
		};

		public static string LimitStateTitle(CheckType type) => type.Title();

		/// <summary>
		/// The limit state with that title, or null (as for "Controlling").
		/// </summary>
		public static CheckType? TryParse(string title) =>
			LimitStates.Where(t => CheckTypes.SameTitle(t.Title(), title)).Select(t => (CheckType?)t).FirstOrDefault();

		private readonly DesignMember mMember;
		private readonly ConcreteBeamParameters mParameters;
		private readonly CancellationToken mCancel;
		private readonly ConcreteSpec mSpec;
		private readonly double mFc;
		private readonly double mB;
		private readonly double mH;
		/// <summary>
		/// Collects the results of every station in order; Failed reads it to stop early, and
		/// CalculateUnity filters it.
		/// </summary>
		private readonly List<CheckResult> mChecks = new List<CheckResult>();
		private readonly List<string> mWarnings = new List<string>();

		private ConcreteBeamCheckProcess(DesignMember member, ConcreteBeamParameters parameters, double fc, double b, double h, CancellationToken cancel)
		{
			mMember = member;
			mParameters = parameters;
			mCancel = cancel;
			mSpec = ConcreteCodes.GetSpecification(parameters.CodeType);
			mFc = fc;
			mB = b;
			mH = h;
		}

		/// <summary>
		/// Null, with the reason in emergency, when the beam cannot be checked.
		/// </summary>
		public static ConcreteBeamCheckProcess TryConstruct(DesignMember member, ConcreteBeamParameters parameters, CancellationToken cancel, out string emergency)
		{
			emergency = null;
			if (!(member.Material is Data.Materials.Concrete concrete))
			{
				emergency = "Concrete beam design needs a concrete material.";
				return null;
			}
			if (!(member.Section is IRectangle rectangle))
			{
				emergency = "Only rectangular concrete beams can be designed.";
				return null;
			}
			emergency = parameters.IsValid();
			if (emergency != null)
			{
				return null;
			}
			// Half of each support width reaches into the beam. For a beam 120 long, supports of
			// 130 and 110 put the faces at 65 and 55 from the two ends, so the faces meet and no
			// station lies between them.
			if (parameters.FramingSizeAtStart / 2 + parameters.FramingSizeAtEnd / 2 >= member.Length)
			{
				emergency = "The supports cover the whole beam.";
				return null;
			}
			return new ConcreteBeamCheckProcess(member, parameters, concrete.Fc, rectangle.Width, rectangle.Depth, cancel);
		}

		private double StartFace => mParameters.FramingSizeAtStart / 2;

		private double EndFace => mMember.Length - mParameters.FramingSizeAtEnd / 2;

		/// <summary>
		/// Splits the full length into thirds: with length 300, offsets below 100 are Left, offsets
		/// above 200 are Right, and 100 to 200 inclusive are Center.
		/// </summary>
		private BeamRegion Region(double offset) =>
			offset < mMember.Length / 3 ? BeamRegion.Left : offset > 2 * mMember.Length / 3 ? BeamRegion.Right : BeamRegion.Center;

		/// <summary>
		/// Applies only with ToFailure. Once any result exceeds the success limit, the inner loop
		/// stops at the next station, and every later result set stops at its first station.
		/// </summary>
		private bool Failed => mParameters.CheckLevel == CheckLevel.ToFailure && mChecks.Any(c => c.Unity.Ratio > mParameters.UnitySuccessLimit);

		public MemberCheck CalculateUnity()
		{
			BarFitWarnings();
			// Result sets with no parent are always checked; the others only if IsUsedFor accepts
			// them, with a missing live load reduction taken as 1.
			foreach (var demands in mMember.Results.Where(d => d.Parent == null || d.Parent.IsUsedFor(true, mParameters.LiveLoadReduction ?? 1.0, mParameters.UseSeismicOverstrength)))
			{
				foreach (double offset in mMember.Stations(demands).Where(o => o >= StartFace - 1e-9 && o <= EndFace + 1e-9))
				{
					if (Failed)
					{
						break;
					}
					mCancel.ThrowIfCancellationRequested();
					Station(demands, offset);
				}
			}
			// Except with CheckLevel All, only the highest ratio of each check type is kept.
			var kept = mParameters.CheckLevel == CheckLevel.All
				? mChecks
				: mChecks.GroupBy(c => c.Type).Select(g => g.OrderByDescending(c => c.Unity.Ratio).First()).ToList();
			return new MemberCheck(mMember.ID, kept, Enumerable.Empty<string>(), mWarnings);
		}

		private double StirrupDiameter => mParameters.Stirrups.Stirrup.Size.RebarDiameter();

		/// <summary>
		/// The tension bars of a face in a region, and their effective depth (one layer).
		/// </summary>
		private (double As, double D, string Text) TensionSteel(bool bottom, BeamRegion region)
		{
			// Empty bar sets are dropped, so a face with no bars gives As 0 and a bar diameter of
			// 0 in d.
			var sets = mParameters.Reinforcement.Bars(bottom, region).Where(s => s.Count > 0).ToList();
			double db = sets.Select(s => s.Size.RebarDiameter()).DefaultIfEmpty(0.0).Max();
			double cover = bottom ? mParameters.Cover.Bottom : mParameters.Cover.Top;
			// One layer of bars is assumed, placed by the largest bar: h 24, cover 3, stirrup
			// diameter 0.5 and bar diameter 1.0 give d = 24 - 3 - 0.5 - 0.5 = 20.
			return (sets.Sum(s => s.Area), mH - cover - StirrupDiameter - db / 2, string.Join(" + ", sets.Select(s => s.Text(false))) + (bottom ? " bottom" : " top"));
		}

		private void Station(MemberDemands demands, double offset)
		{
			var point = new CheckPoint(demands.Parent, new MemberLocation(offset));
			var region = Region(offset);
			// A beam wider than deep (PrincipalAngle 90°) has its bending as My, positive with the
			// top in tension, and its shear as Vz (BeamDesigner turns its results).
			bool turned = mMember.Section.PrincipalAngle.NotZero();
			double mu = turned ? -demands.ForceAt(MemberForce.My, offset) : demands.ForceAt(MemberForce.Mz, offset);
			// Zero moment counts as bottom tension, so a station with no moment still gets a
			// flexure result for the bottom bars.
			bool bottom = mu >= 0;
			var (As, d, text) = TensionSteel(bottom, region);
			double fy = mParameters.Reinforcement.Fy;

			var flexure = mSpec.Flexure(mFc, fy, mB, d, As);
			mChecks.Add(new CheckResult(CheckType.StrongFlexure, point, flexure.Check(Math.Abs(mu), ETUnit.MOMENT_UNIT)
				.WithDetail("d", d, ETUnit.LENGTH_SMALL_UNIT).WithText("Bars: " + text)));

			if (Math.Abs(mu) > 0)
			{
				double? asRequired = mSpec.RequiredFlexuralSteel(Math.Abs(mu), mFc, fy, mB, d);
				double asMin = mSpec.FlexuralAsMin(mFc, fy, mB, d, mH);
				// The needed steel is As,min, capped at four thirds of the steel the moment
				// requires: As,min 0.8 and 0.3 required give 0.4. If the spec returns no required
				// value, As,min stands.
				double required = Math.Min(asMin, 4.0 / 3.0 * (asRequired ?? double.MaxValue));
				mChecks.Add(new CheckResult(CheckType.MinLongSteel, point, CheckUnity.FromDemand(required, As, ETUnit.AREA_SMALL_UNIT, ConcreteCodes.FlexuralAsMinReference(mParameters.CodeType))
					.WithDetail("As,min", asMin, ETUnit.AREA_SMALL_UNIT).WithDetail("As provided", As, ETUnit.AREA_SMALL_UNIT)));
			}

			double shearAt = offset;
			// A station within d of the start face uses the shear and torsion at d: a face at 6
			// and d of 20 make an offset of 10 use the values at 26. Where both ranges hold, the
			// start option wins.
			if (mParameters.IgnoreShearFromStartToD && offset < StartFace + d)
			{
				shearAt = Math.Min(StartFace + d, mMember.Length);
			}
			else if (mParameters.IgnoreShearFromDToEnd && offset > EndFace - d)
			{
				shearAt = Math.Max(EndFace - d, 0.0);
			}
			double vu = Math.Abs(demands.ForceAt(turned ? MemberForce.Vz : MemberForce.Vy, shearAt));
			double tu = Math.Abs(demands.ForceAt(MemberForce.Mx, shearAt));
			// The axial force is taken at the station itself, even when shear is taken at d.
			double nu = demands.ForceAt(MemberForce.Fx, offset);
			var stirrup = mParameters.Stirrups.Stirrup;
			double? s = mParameters.Stirrups.Spacing(region);
			// A region with no stirrup spacing has no stirrups, so Av is 0.
			double av = s.HasValue ? stirrup.Av : 0.0;
			double rhoW = As / (mB * d);

			// The concrete strength alone, with no stirrup area or spacing; it feeds the torsion
			// section limit and the minimum-stirrup threshold.
			double phiVc = mSpec.MemberShear(mFc, stirrup.Fy, mB, d, mH, rhoW, 0.0, 0.0, nu, mB * mH, false, mParameters.HighSeismic).Capacity;

			// Measures to the stirrup centerlines: width 12, side cover 1.5 and stirrup diameter
			// 0.5 give x1 = 12 - 3 - 0.5 = 8.5.
			double x1 = mB - 2 * mParameters.Cover.Side - StirrupDiameter;
			double y1 = mH - mParameters.Cover.Top - mParameters.Cover.Bottom - StirrupDiameter;
			double aoh = x1 * y1, ph = 2 * (x1 + y1);
			double phiTth = mSpec.TorsionThreshold(mFc, mB * mH, 2 * (mB + mH));
			double torsionShare = 0.0;
			CheckUnity torsion;
			if (tu <= phiTth)
			{
				torsion = CheckUnity.FromDemand(tu, phiTth, ETUnit.MOMENT_UNIT, mSpec.TorsionReference).WithText("Below the threshold torsion");
			}
			else if (s.HasValue && stirrup.AreClosed)
			{
				double phiTn = mSpec.TorsionStrength(aoh, stirrup.Size.RebarArea(), stirrup.Fy, s.Value);
				torsion = CheckUnity.FromDemand(tu, phiTn, ETUnit.MOMENT_UNIT, mSpec.TorsionReference);
				// The share of the torsion strength in use, at most 1; it sets how much stirrup
				// area shear loses below.
				torsionShare = Math.Min(1.0, tu / phiTn);
			}
			else
			{
				torsion = CheckUnity.FromDemand(tu, phiTth, ETUnit.MOMENT_UNIT, mSpec.TorsionReference).WithError("Torsion above the threshold needs closed stirrups.");
			}
			var (stress, limit) = mSpec.TorsionSectionLimit(mFc, vu, tu, mB, d, mH, aoh, ph, phiVc);
			// The combined stress limit raises an error only when torsion is above the threshold.
			if (tu > phiTth && stress > limit)
			{
				torsion = torsion.WithError("The section is too small for the combined shear and torsion stress (" + mSpec.TorsionReference + ").");
			}
			mChecks.Add(new CheckResult(CheckType.Torsion, point, torsion.WithDetail("φTth", phiTth, ETUnit.MOMENT_UNIT).WithDetail("Aoh", aoh, ETUnit.AREA_SMALL_UNIT)));

			// Torsion takes the area of two stirrup legs times its share: Av 0.4 with legs of 0.2
			// and a share of 0.5 leaves 0.4 - 2 × 0.5 × 0.2 = 0.2 for shear, and the result never
			// goes below 0.
			double avShear = Math.Max(0.0, av - 2 * torsionShare * stirrup.Size.RebarArea());
			var shear = mSpec.MemberShear(mFc, stirrup.Fy, mB, d, mH, rhoW, avShear, s ?? 0.0, nu, mB * mH, false, mParameters.HighSeismic);
			mChecks.Add(new CheckResult(CheckType.StrongShear, point, shear.Check(vu, ETUnit.FORCE_UNIT)));

			if (vu > mSpec.MinShearReinforcementThreshold(mFc, mB, d, mH, phiVc))
			{
				// With no stirrups, the spacing for Av,min is the largest allowed spacing with no
				// stirrup shear, and an Av of 0 is checked against it.
				double spacing = s ?? mSpec.MaxStirrupSpacing(mFc, mB, d, mH, vu, 0.0);
				double avMin = mSpec.MinShearReinforcement(mFc, stirrup.Fy, mB, spacing);
				mChecks.Add(new CheckResult(CheckType.MinTransArea, point, CheckUnity.FromDemand(avMin, av, ETUnit.AREA_SMALL_UNIT, mSpec.MinShearReinforcementReference)
					.WithDetail("Av,min", avMin, ETUnit.AREA_SMALL_UNIT).WithDetail("Av", av, ETUnit.AREA_SMALL_UNIT)));
			}
			if (s.HasValue)
			{
				// The stirrup shear strength uses the full Av, before torsion's share is taken
				// off, to set the largest spacing.
				double vs = stirrup.Av * stirrup.Fy * d / s.Value;
				double sMax = mSpec.MaxStirrupSpacing(mFc, mB, d, mH, vu, vs);
				mChecks.Add(new CheckResult(CheckType.MinTransSpacing, point, CheckUnity.FromDemand(s.Value, sMax, ETUnit.LENGTH_SMALL_UNIT, mSpec.MaxStirrupSpacingReference)
					.WithDetail("s", s.Value, ETUnit.LENGTH_SMALL_UNIT).WithDetail("s,max", sMax, ETUnit.LENGTH_SMALL_UNIT)));
			}
		}

		/// <summary>
		/// Warns where a layer of bars leaves less clear space between bars than the larger of
		/// 1 in and the bar diameter.
		/// </summary>
		private void BarFitWarnings()
		{
			foreach (var location in new[] { BeamBarLocation.TopContinuous, BeamBarLocation.BottomContinuous })
			{
				foreach (var region in new[] { BeamRegion.Left, BeamRegion.Center, BeamRegion.Right })
				{
					var sets = mParameters.Reinforcement.Bars(location == BeamBarLocation.BottomContinuous, region).Where(x => x.Count > 0).ToList();
					// Layers of fewer than two bars have no gaps and are skipped, which also keeps
					// n - 1 from being 0.
					int n = sets.Sum(x => x.Count);
					if (n < 2)
					{
						continue;
					}
					double db = sets.Max(x => x.Size.RebarDiameter());
					// The width left inside the stirrups, less all bar diameters, is shared by n -
					// 1 gaps: width 12, side cover 1.5, stirrup 0.5 and four bars of 1.0 give (12
					// - 3 - 1 - 4) / 3 ≈ 1.33, which clears 1.
					double clear = (mB - 2 * mParameters.Cover.Side - 2 * StirrupDiameter - sets.Sum(x => x.Count * x.Size.RebarDiameter())) / (n - 1);
					if (clear < Math.Max(1.0, db))
					{
						mWarnings.Add("The " + (location == BeamBarLocation.BottomContinuous ? "bottom" : "top") + " bars of the " + region.ToString().ToLowerInvariant()
							+ " region do not fit in one layer (clear spacing " + Unit.ShowWithUnit(clear, ETUnit.LENGTH_SMALL_UNIT) + ").");
					}
				}
			}
		}
	}
}
