/*
 * Checks one concrete column against the selected ConcreteSpec. Check returns an error MemberCheck
 * for a non-concrete material, an unsupported section, invalid reinforcement, or a pattern that
 * does not match the section's roundness. Otherwise a checker instance runs. Run builds the
 * interaction diagram once, adds the section checks, then adds station checks for each demand set
 * in use. Every result goes into mChecks and every warning into mWarnings, and both are handed to
 * the returned ConcreteColumnCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// Checks a concrete column (pier, concrete pile): the section's steel ratio, bar spacing
	/// and confinement; then at every station of every strength case the axial strength,
	/// slenderness (kLu/r with the user's moment magnifiers and, beyond the sway limit, the
	/// minimum eccentricity), the P-M interaction (Parme contour for biaxial bending of
	/// rectangles, the resultant moment for round sections) and shear in each direction.
	/// </summary>
	public sealed class ConcreteColumnChecker
	{
		private readonly DesignMember mMember;
		private readonly ConcreteMemberParameters mParameters;
		private readonly CancellationToken mCancel;
		private readonly ConcreteSpec mSpec;
		private readonly ConcreteColumnShape mShape;
		private readonly double mFc;
		private readonly List<CheckResult> mChecks = new List<CheckResult>();
		private readonly List<string> mWarnings = new List<string>();

		private ConcreteColumnChecker(DesignMember member, ConcreteMemberParameters parameters, Data.Materials.Concrete concrete, CancellationToken cancel)
		{
			mMember = member;
			mParameters = parameters;
			mCancel = cancel;
			mSpec = ConcreteCodes.GetSpecification(parameters.CodeType);
			mShape = new ConcreteColumnShape(member.Section, parameters.ColumnCover, parameters.ColumnReinforcement);
			mFc = concrete.Fc;
		}

		public static MemberCheck Check(DesignMember member, ConcreteMemberParameters parameters, CancellationToken cancel)
		{
			if (!(member.Material is Data.Materials.Concrete concrete))
			{
				return new MemberCheck(member.ID, "Concrete design needs a concrete material.");
			}
			if (!(member.Section is Data.Shapes.IRectangle || member.Section is Data.Shapes.ICircle))
			{
				return new MemberCheck(member.ID, "Only rectangular and circular concrete sections can be checked.");
			}
			string error = parameters.ColumnReinforcement.Error();
			if (error != null)
			{
				return new MemberCheck(member.ID, error);
			}
			// The pattern's rectangle flag must equal "section is not round"; a round pattern on a
			// rectangle, or the reverse, is rejected.
			if (parameters.ColumnReinforcement.IsRectanglePattern() != !Data.Shapes.SectionExtensions.IsRound(member.Section))
			{
				return new MemberCheck(member.ID, "The reinforcement pattern does not match the shape of the section.");
			}
			return new ConcreteColumnChecker(member, parameters, concrete, cancel).Run();
		}

		/// <summary>
		/// Applies only in ToFailure mode. Once any recorded ratio exceeds UnitySuccessLimit, Run
		/// checks no further stations.
		/// </summary>
		private bool Failed => mParameters.CheckLevel == CheckLevel.ToFailure && mChecks.Any(c => c.Unity.Ratio > mParameters.UnitySuccessLimit);

		private ConcreteColumnCheck Run()
		{
			// The second curve is built only for rectangles, so AboutY is null for round sections,
			// as the check further down expects.
			var diagram = new InteractionDiagram(new InteractionCurve(mSpec, mFc, mShape, true), mShape.IsRectangleShape ? new InteractionCurve(mSpec, mFc, mShape, false) : null);
			SectionChecks();
			// Demand sets with no parent are always checked. The others are checked only when the
			// parent's IsUsedFor accepts the live load reduction and overstrength settings.
			foreach (var demands in mMember.Results.Where(d => d.Parent == null || d.Parent.IsUsedFor(true, mParameters.LiveLoadReduction, mParameters.UseSeismicOverstrength)))
			{
				foreach (double offset in mMember.Stations(demands))
				{
					if (Failed)
					{
						break;
					}
					mCancel.ThrowIfCancellationRequested();
					StationChecks(demands, offset, diagram);
				}
			}
			// CheckLevel.All keeps every result. Other levels keep only the highest-ratio result
			// of each CheckType.
			var kept = mParameters.CheckLevel == CheckLevel.All
				? mChecks
				: mChecks.GroupBy(c => c.Type).Select(g => g.OrderByDescending(c => c.Unity.Ratio).First()).ToList();
			return new ConcreteColumnCheck(mMember.ID, kept, Enumerable.Empty<string>(), mWarnings, diagram);
		}

		private void SectionChecks()
		{
			var reinforcement = mShape.Reinforcement;
			double area = mMember.Section.Area;
			// Gross steel ratio; for example, 8 bars of 0.79 in² in a 20 × 20 section give
			// 6.32/400 = 0.0158.
			double rho = reinforcement.LongitudinalAs() / area;
			// The argument order is the reverse of the maximum check below: the minimum is passed
			// first and rho second.
			mChecks.Add(new CheckResult(CheckType.MinLongSteel, null, CheckUnity.FromDemand(mSpec.MinColumnSteelRatio, rho, ETUnit.UNITLESS_UNIT, mSpec.ColumnSteelReference)
				.WithDetail("ρ", rho, ETUnit.UNITLESS_UNIT).WithDetail("ρmin", mSpec.MinColumnSteelRatio, ETUnit.UNITLESS_UNIT).WithDetail("Ag", area, ETUnit.AREA_SMALL_UNIT)));
			mChecks.Add(new CheckResult(CheckType.MaxLongSteel, null, CheckUnity.FromDemand(rho, mSpec.MaxColumnSteelRatio, ETUnit.UNITLESS_UNIT, mSpec.ColumnSteelReference)
				.WithDetail("ρ", rho, ETUnit.UNITLESS_UNIT).WithDetail("ρmax", mSpec.MaxColumnSteelRatio, ETUnit.UNITLESS_UNIT)));

			double db = reinforcement.BarSize.RebarDiameter();
			var spacing = ConcreteColumnUtility.MinLongitudinalBarsSpacing(mShape, mParameters.SpliceType, mSpec.MinClearBarSpacing(db));
			mChecks.Add(new CheckResult(CheckType.BarSpacing, null, spacing.WithText(mSpec.BarSpacingReference)));

			// Spiral round patterns check the volumetric ratio: the spiral volume per turn over
			// the core area times the pitch. All other patterns check the tie spacing against the
			// spec maximum, using the smaller section dimension.
			if (reinforcement is RoundPattern round && round.IsConfinementSpiral)
			{
				double ach = ConcreteColumnUtility.AchSpiral(mShape.Depth, mShape.Cover);
				double rhoS = ConcreteColumnUtility.VolumeOfSpiralPerLoop(mShape) / (ach * round.ConfinementSpacing);
				double rhoSMin = mSpec.MinSpiralRatio(mFc, round.ConfinementFy, mShape.Area, ach);
				mChecks.Add(new CheckResult(CheckType.MinTransArea, null, CheckUnity.FromDemand(rhoSMin, rhoS, ETUnit.UNITLESS_UNIT, mSpec.SpiralReference)
					.WithDetail("ρs", rhoS, ETUnit.UNITLESS_UNIT).WithDetail("ρs,min", rhoSMin, ETUnit.UNITLESS_UNIT)));
			}
			else
			{
				double dTie = reinforcement.ConfinementSize.RebarDiameter();
				double sMax = mSpec.MaxTieSpacing(db, dTie, Math.Min(mShape.Width, mShape.Depth));
				mChecks.Add(new CheckResult(CheckType.MinTransSpacing, null, CheckUnity.FromDemand(reinforcement.ConfinementSpacing, sMax, ETUnit.LENGTH_SMALL_UNIT, mSpec.TieSpacingReference)
					.WithDetail("s", reinforcement.ConfinementSpacing, ETUnit.LENGTH_SMALL_UNIT).WithDetail("s,max", sMax, ETUnit.LENGTH_SMALL_UNIT)));
			}
		}

		private void StationChecks(MemberDemands demands, double offset, InteractionDiagram diagram)
		{
			var point = new CheckPoint(demands.Parent, new MemberLocation(offset));
			double pu = demands.ForceAt(MemberForce.Fx, offset);
			// The demands are about the principal axes, Mz about the major one; a section wider
			// than deep (PrincipalAngle 90°, the analysis turns such a pier) has them swapped.
			bool turned = mMember.Section.PrincipalAngle.NotZero();
			// Only the magnitudes matter to the interaction check, so moments are taken as
			// absolute values and scaled by the user's magnifiers.
			double muz = Math.Abs(demands.ForceAt(turned ? MemberForce.My : MemberForce.Mz, offset)) * mParameters.MagnifierZ;
			double muy = Math.Abs(demands.ForceAt(turned ? MemberForce.Mz : MemberForce.My, offset)) * mParameters.MagnifierY;
			var curveZ = diagram.AboutZ;

			// Pu >= 0 is compression and is checked against PhiPnMax; tension is checked against
			// PhiPnt. Both use the z curve.
			mChecks.Add(pu >= 0
				? new CheckResult(CheckType.Compression, point, CheckUnity.FromDemand(pu, curveZ.PhiPnMax, ETUnit.FORCE_UNIT, curveZ.Reference))
				: new CheckResult(CheckType.Tension, point, CheckUnity.FromDemand(-pu, curveZ.PhiPnt, ETUnit.FORCE_UNIT, curveZ.Reference)));

			double Slenderness(bool aboutZ)
			{
				// Uses r = 0.3 of the dimension in the bending direction for rectangles and 0.25 D
				// for circles. For example, k = 1, lu = 144 and depth 16 give 144/4.8 = 30.
				double r = mShape.IsRectangleShape ? 0.3 * (aboutZ ? mShape.Depth : mShape.Width) : 0.25 * mShape.Depth;
				// About y, the longer of the top and bottom lateral unbraced lengths governs.
				double lu = aboutZ
					? mMember.Bracing.UnbracedLength(BraceLocation.Strong, offset)
					: Math.Max(mMember.Bracing.UnbracedLength(BraceLocation.TopLateral, offset), mMember.Bracing.UnbracedLength(BraceLocation.BottomLateral, offset));
				return (aboutZ ? mMember.KFactors.Kz : mMember.KFactors.Ky) * lu / r;
			}
			double slenderZ = Slenderness(true), slenderY = Slenderness(false);
			double slender = Math.Max(slenderZ, slenderY);
			// With AllowSlender, the limit is double.MaxValue, so this check cannot govern.
			// Otherwise kLu/r is compared with 100.
			var slenderUnity = CheckUnity.FromDemand(slender, mParameters.AllowSlender ? double.MaxValue : 100.0, ETUnit.UNITLESS_UNIT, mSpec.SlendernessReference)
				.WithDetail("kLu/r (z)", slenderZ, ETUnit.UNITLESS_UNIT).WithDetail("kLu/r (y)", slenderY, ETUnit.UNITLESS_UNIT);
			mChecks.Add(new CheckResult(CheckType.Slenderness, point, slenderUnity));
			// The minimum eccentricity only raises moments under compression, and only about an
			// axis whose kLu/r exceeds the spec limit. For example, Pu = 300 with emin = 1.19
			// gives at least 357.
			if (pu > 0)
			{
				if (slenderZ > mSpec.SlendernessLimit)
				{
					muz = Math.Max(muz, pu * mSpec.MinimumEccentricity(mShape.Depth));
				}
				if (slenderY > mSpec.SlendernessLimit)
				{
					muy = Math.Max(muy, pu * mSpec.MinimumEccentricity(mShape.Width));
				}
			}
			// Added again at every station where it applies.
			if (slender > mSpec.SlendernessLimit && mParameters.MagnifierZ <= 1.0 && mParameters.MagnifierY <= 1.0)
			{
				mWarnings.Add("kLu/r exceeds " + mSpec.SlendernessLimit + " (" + mSpec.SlendernessReference + "): slenderness effects are not magnified; set the moment magnifiers.");
			}

			double ratio;
			string equation;
			// Round sections use the resultant moment on the single curve. For a rectangle, if one
			// moment is within 1e-9 of nothing relative to the other (for example muz = 100, muy =
			// 1e-8), only the larger moment is checked on its own curve. Otherwise the Parme
			// contour combines both moments.
			if (!mShape.IsRectangleShape)
			{
				ratio = curveZ.RadialRatio(Math.Sqrt(muz * muz + muy * muy), pu);
				equation = "Resultant moment";
			}
			else if (muy <= 1e-9 * Math.Max(1.0, muz) || muz <= 1e-9 * Math.Max(1.0, muy))
			{
				ratio = muy > muz ? diagram.AboutY.RadialRatio(muy, pu) : curveZ.RadialRatio(muz, pu);
				equation = "Uniaxial";
			}
			else
			{
				(ratio, equation) = ConcreteColumnUtility.ParmeContourUnity(mShape, muz, muy, curveZ.MomentAt(pu), diagram.AboutY.MomentAt(pu), mParameters.ParmeBeta);
			}
			var unity = new CheckUnity(ratio, ETUnit.UNITLESS_UNIT, curveZ.Reference, null)
				.WithText(equation)
				.WithDetail("Pu", pu, ETUnit.FORCE_UNIT).WithDetail("Muz", muz, ETUnit.MOMENT_UNIT).WithDetail("Muy", muy, ETUnit.MOMENT_UNIT)
				.WithDetail("φMnz at Pu", curveZ.MomentAt(pu), ETUnit.MOMENT_UNIT);
			if (diagram.AboutY != null)
			{
				unity = unity.WithDetail("φMny at Pu", diagram.AboutY.MomentAt(pu), ETUnit.MOMENT_UNIT);
			}
			// The demand point is kept so that ConcreteColumnCheck.Demands can return it with the
			// diagram.
			mChecks.Add(new InteractionCheckResult(CheckType.Interaction, point, unity, new InteractionDemand(pu, muz, muy)));

			// Strong shear uses Vy (Vz when turned) along y; weak shear uses the other component
			// along z.
			mChecks.Add(new CheckResult(CheckType.StrongShear, point, Shear(Math.Abs(demands.ForceAt(turned ? MemberForce.Vz : MemberForce.Vy, offset)), pu, true)));
			mChecks.Add(new CheckResult(CheckType.WeakShear, point, Shear(Math.Abs(demands.ForceAt(turned ? MemberForce.Vy : MemberForce.Vz, offset)), pu, false)));
		}

		/// <summary>
		/// Shear along y (alongY) or z, taken by the concrete and two legs of the confinement; a
		/// round section is a rectangle of width D and depth 0.8 D.
		/// </summary>
		private CheckUnity Shear(double vu, double pu, bool alongY)
		{
			var reinforcement = mShape.Reinforcement;
			double h = alongY ? mShape.Depth : mShape.Width;
			double bw = alongY ? mShape.Width : mShape.Depth;
			// For rectangles, d is h less the cover, the tie and half a bar; for example, 20 - 1.5
			// - 0.5 - 0.5 = 17.5. Circles use 0.8 D.
			double d = mShape.IsRectangleShape ? h - mShape.Cover - reinforcement.ConfinementSize.RebarDiameter() - reinforcement.BarSize.RebarDiameter() / 2 : 0.8 * h;
			// Two legs of the confinement bar cross the shear plane.
			double av = 2 * reinforcement.ConfinementSize.RebarArea();
			// Half of the longitudinal steel is taken as the tension steel for rhoW.
			double rhoW = reinforcement.LongitudinalAs() / 2 / (bw * d);
			// The size effect is never neglected here. Pu is passed as the axial load, and the
			// gross area as ag.
			var strength = mSpec.MemberShear(mFc, reinforcement.ConfinementFy, bw, d, h, rhoW, av, reinforcement.ConfinementSpacing, pu, mMember.Section.Area, false, mParameters.HighSeismic);
			return strength.Check(vu, ETUnit.FORCE_UNIT);
		}
	}
}
