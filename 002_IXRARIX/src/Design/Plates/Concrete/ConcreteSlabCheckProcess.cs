using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Checks a reinforced plate per unit width: flexure of each face and direction at the
	/// bending points (twisting moments added as Wood-Armer moments, m ± |mxy|; a positive plate
	/// moment puts the bottom in tension, a negative one the top, face 1), one-way shear at the
	/// shear points, the spacing of the bars and the minimum steel of each face and direction.
	/// Without CheckAll it stops at the first check above the success limit.
	/// </summary>
	public sealed class ConcreteSlabCheckProcess
	{
		private readonly DesignPlate mPlate;
		private readonly ConcreteSlabParameters mParameters;
		private readonly PlateDemandSet mDemands;
		private readonly CancellationToken mCancel;
		private readonly IConcreteSlabSpec mSpec;

		public ConcreteSlabCheckProcess(DesignPlate plate, ConcreteSlabParameters parameters, PlateDemandSet demands, CancellationToken cancel)
		{
			Debugging.AssertObject(plate, "plate sent to ConcreteSlabCheckProcess");
			Debugging.AssertObject(parameters?.Reinforcement, "reinforcement sent to ConcreteSlabCheckProcess");
			mPlate = plate;
			mParameters = parameters;
			mDemands = demands ?? PlateDemandSet.Empty;
			mCancel = cancel;
			mSpec = ConcreteCodes.GetSlabSpecification(parameters.CodeType);
		}

		private ISlabReinforcement Reinforcement => mParameters.Reinforcement;
		private double Fc => mPlate.Concrete.Fc;
		private double Fy => Reinforcement.Fy;
		private double H => mPlate.Thickness;

		public PlateCheck CalculateUnityChecks() => new ConcretePlateCheck(mPlate.ID, Run(null));

		/// <summary>
		/// The checks of the bars of one face and direction only (both faces of a single mat),
		/// or of all of them when only is null.
		/// </summary>
		internal IReadOnlyList<CheckResult> Run((int Face, bool X)? only)
		{
			bool Wants(int face, bool x) => only == null || (only.Value.X == x && (Reinforcement.IsSingleMat || only.Value.Face == face));
			var results = new List<CheckResult>();
			bool Stop() => !mParameters.CheckAll && results.Any(r => r.Unity.Ratio > mParameters.UnitySuccessLimit);

			var flexure = new List<ConcreteFlexureCheckResult>();
			foreach (var point in mDemands.BendingPoints)
			{
				mCancel.ThrowIfCancellationRequested();
				var forces = point.Result.At(point.Location);
				foreach (bool x in new[] { true, false })
				{
					double m = forces[x ? PlateGlobalForce.MomentX : PlateGlobalForce.MomentY];
					double twist = Math.Abs(forces[PlateGlobalForce.MomentXY]);
					if (m + twist > 0 && Wants(-1, x))
					{
						flexure.Add(Flexure(point, -1, x, m + twist));
					}
					if (m - twist < 0 && Wants(1, x))
					{
						flexure.Add(Flexure(point, 1, x, twist - m));
					}
				}
				results.AddRange(flexure.Skip(results.Count));
				if (Stop())
				{
					return results;
				}
			}

			foreach (int face in new[] { 1, -1 })
			{
				foreach (bool x in new[] { true, false })
				{
					if (Wants(face, x))
					{
						results.Add(MinimumSteel(face, x, flexure));
					}
				}
			}
			if (Stop())
			{
				return results;
			}

			foreach (var point in mDemands.ShearPoints)
			{
				mCancel.ThrowIfCancellationRequested();
				var forces = point.Result.At(point.Location);
				foreach (bool x in new[] { true, false })
				{
					int face = forces[x ? PlateGlobalForce.MomentX : PlateGlobalForce.MomentY] >= 0 ? -1 : 1;
					if (Wants(face, x))
					{
						results.Add(Shear(point, x, face, Math.Abs(forces[x ? PlateGlobalForce.ShearX : PlateGlobalForce.ShearY])));
						if (Stop())
						{
							return results;
						}
					}
				}
			}
			return results;
		}

		private ConcreteFlexureCheckResult Flexure(CheckPoint point, int face, bool x, double mu)
		{
			var bars = Reinforcement.GetBars(face, x);
			double d = Reinforcement.D(face, x, H);
			double sd = mSpec.EnvironmentalDurabilityFactor(Fy, H, bars.Spacing, bars.BarDiameter, mParameters.EnviroParameters);
			var strength = PerWidth(mSpec.Flexure(Fc, Fy, 1.0, d, bars.AreaPerInch));
			double? asRequired = mSpec.RequiredFlexuralSteel(sd * mu, Fc, Fy, 1.0, d);
			var unity = strength.Check(sd * mu, ETUnit.LINEAR_MOMENT_UNIT)
				.WithDetail("d", d, ETUnit.LENGTH_SMALL_UNIT)
				.WithText("Bars: " + bars.Text() + (face > 0 ? " top" : " bottom") + (x ? " X" : " Y"));
			if (sd > 1.0)
			{
				unity = unity.WithDetail("Sd", sd, ETUnit.UNITLESS_UNIT);
			}
			unity = asRequired.HasValue
				? unity.WithDetail(Area("As required", asRequired.Value))
				: unity.WithText("No tension-controlled steel area reaches the demand");
			double maxSpacing = mSpec.MaxSlabBarSpacing(H);
			if (bars.Spacing > maxSpacing + 1e-9)
			{
				unity = unity.WithError("Bar spacing " + Unit.ShowWithUnit(bars.Spacing, ETUnit.LENGTH_SMALL_UNIT) + " exceeds " + Unit.ShowWithUnit(maxSpacing, ETUnit.LENGTH_SMALL_UNIT) + " (" + mSpec.MaxSpacingReference + ")");
			}
			return new ConcreteFlexureCheckResult(point, unity, new FlexureDetails(face > 0, x, strength.Phi, d, asRequired, bars.AreaPerInch));
		}

		/// <summary>
		/// The least steel of a face and direction: the ratio chosen times the thickness (half of
		/// it at each face of two mats when split), and, when asked for, the flexural minimum of
		/// a face with flexural demand, which needs be no more than 4/3 of the steel flexure
		/// requires there.
		/// </summary>
		private MinimumSteelCheckResult MinimumSteel(int face, bool x, IEnumerable<ConcreteFlexureCheckResult> flexure)
		{
			var bars = Reinforcement.GetBars(face, x);
			double ratio;
			string reference;
			switch (mParameters.MinimumSteelOption)
			{
				case MinimumSteelOption.SlabST:
					ratio = mSpec.MinShrinkageRatio(Fy, mParameters.EnviroParameters);
					reference = mSpec.MinShrinkageReference;
					break;
				case MinimumSteelOption.UserSpecifiedRatio:
					ratio = face > 0 ? mParameters.MinReinfRatioLongPositiveM : mParameters.MinReinfRatioLongNegativeM;
					reference = "User specified ratio";
					break;
				case MinimumSteelOption.Wall:
					ratio = 0.0020;
					reference = mSpec.Name + " wall horizontal ratio";
					break;
				default:
					ratio = 0.0;
					reference = "None";
					break;
			}
			bool split = mParameters.MinimumSteelPlacement == MinimumSteelPlacement.Split && !Reinforcement.IsSingleMat;
			double stRequired = ratio * H * (split ? 0.5 : 1.0);
			double required = stRequired;
			var unityDetails = new List<Detail> { new PhysicalDetail("ρmin", ratio, ETUnit.UNITLESS_UNIT) };
			if (mParameters.CheckFlexuralAsMin)
			{
				var demands = flexure.Where(f => (f.IsPositiveM == face > 0 || Reinforcement.IsSingleMat) && f.IsXDirection == x && f.Unity.Demand > 0).ToList();
				if (demands.Any())
				{
					double d = Reinforcement.D(face, x, H);
					double flexMin = mSpec.FlexuralAsMin(Fc, Fy, 1.0, d, H);
					double byFlexure = demands.Max(f => f.Details.AsFlexRequired ?? double.MaxValue);
					double flexRequired = Math.Min(flexMin, 4.0 / 3.0 * byFlexure);
					unityDetails.Add(Area("As,min flexure", flexRequired));
					if (flexRequired > required)
					{
						required = flexRequired;
						reference = ConcreteCodes.FlexuralAsMinReference(mParameters.CodeType);
					}
				}
			}
			var unity = CheckUnity.FromDemand(required, bars.AreaPerInch, ETUnit.AREA_SMALL_UNIT, reference);
			foreach (var detail in unityDetails)
			{
				unity = unity.WithDetail(detail);
			}
			unity = unity.WithDetail(Area("As,min", required)).WithDetail(Area("As provided", bars.AreaPerInch));
			return new MinimumSteelCheckResult(unity, face > 0, x);
		}

		private ConcreteShearCheckResult Shear(CheckPoint point, bool x, int face, double vu)
		{
			var bars = Reinforcement.GetBars(face, x);
			double d = Reinforcement.D(face, x, H);
			double rhoW = d > 0 ? bars.AreaPerInch / d : 0.0;
			var strength = PerWidth(mSpec.OneWaySlabShear(Fc, 1.0, d, H, rhoW, mParameters.IsSizeEffectNeglected, mParameters.IsHighSeismic));
			var unity = strength.Check(vu, ETUnit.LINEAR_FORCE_UNIT).WithDetail("d", d, ETUnit.LENGTH_SMALL_UNIT);
			return new ConcreteShearCheckResult(point, unity, x);
		}

		private static PhysicalDetail Area(string name, double areaPerInch) => new PhysicalDetail(name, areaPerInch, ETUnit.AREA_SMALL_UNIT, true);

		/// <summary>
		/// A strength worked out for a width of one inch, its areas and forces shown per unit width.
		/// </summary>
		private static Strength PerWidth(Strength strength) => new Strength(strength.Capacity, strength.Phi, strength.Reference, strength.Details.Select(d =>
			!(d is PhysicalDetail p) ? d
			: p.Unit == ETUnit.FORCE_UNIT ? new PhysicalDetail(p.Name, p.Value, ETUnit.LINEAR_FORCE_UNIT)
			: p.Unit == ETUnit.AREA_SMALL_UNIT ? Area(p.Name, p.Value)
			: d));
	}
}
