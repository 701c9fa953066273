/*
 * Designs concrete reinforcement for every plate in the input model, running one design per plate
 * in parallel and collecting the results in model order. For each plate it builds a design plate
 * and computes check-point demands from the analysis results. It then asks the slab designer for
 * reinforcement, re-runs a full unity check on the chosen layout, and turns the flexure and shear
 * checks into result objects. When no reinforcement comes back, it checks the closest candidate or
 * the initial reinforcement instead and marks the design as failed with a log. The one
 * cancellation token is passed to the parallel loop, to each plate and to the design and check
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design.Plates;
using IXRARIX.VisualFoundation.Data.Structure;

using PlateDesigns = System.Collections.Generic.IReadOnlyList<IXRARIX.VisualFoundation.Data.Design.PlateDesign>;

namespace IXRARIX.VisualFoundation.Data.Design
{
	public class PlateDesigner
	{
		private readonly DesignInput mInput;
		private readonly CancellationToken mCheckCancel;
		/// <summary>
		/// Progress sink handed to the slab designer; nothing in this class reads it.
		/// </summary>
		private readonly EventTaskProgress mDummyProgress;

		internal static PlateDesigns DesignAll(DesignInput input, CancellationToken checkCancel)
		{
			PlateDesigner designer = new PlateDesigner(input, checkCancel);
			return designer.DesignPlates();
		}

		private PlateDesigner(DesignInput input, CancellationToken checkCancel)
		{
			mInput = input;
			mCheckCancel = checkCancel;
			mDummyProgress = new EventTaskProgress();
		}

		/// <summary>
		/// One CheckPointModel, built from the model, criteria and analysis results, is shared by
		/// every plate design in the loop.
		/// </summary>
		private PlateDesigns DesignPlates() => DesignPlates(new CheckPointModel(mInput.Model, mInput.Criteria, mInput.AnalysisResults));

		private PlateDesigns DesignPlates(CheckPointModel model)
		{
			var plates = mInput.Model.Plates;
			var result = new PlateDesign[plates.Count];
			// Leaves one core free while keeping at least one worker; for example, 8 processors
			// give 7 workers and 1 processor gives 1.
			var parallelOptions = new ParallelOptions() { CancellationToken = mCheckCancel, MaxDegreeOfParallelism = Math.Max(Environment.ProcessorCount - 1, 1) };
			// Each iteration writes only its own slot, so the array needs no locking and keeps the
			// order of plates; cancellation ends the loop with an OperationCanceledException.
			Parallel.For(0, plates.Count, parallelOptions, i => result[i] = Design(plates[i], model));
			return result;
		}


		private PlateDesign Design(Plate plate, CheckPointModel model)
		{
			// Plates started after cancellation throw here before doing any work.
			mCheckCancel.ThrowIfCancellationRequested();
			var designPlate = MakePlate(plate);
			var demands = CheckPointCalculator.Calculate(designPlate, model);

			// Reinforcement design
			var result = DesignReinforcement(designPlate, demands);

			// Both a null result and a result without reinforcement take the failure path.
			if (result?.Reinforcement != null)
				return BuildPlateDesign(CheckFinalConfiguration(designPlate, demands, result.Reinforcement), designPlate, demands, result.Reinforcement);
			return HandleFailedDesign(designPlate, demands, result);
		}

		private SlabDesignResult DesignReinforcement(IXRARIX.Design.Plates.Model.DesignPlate plate, PlateDemandSet demands)
			=> ConcreteSlabDesign.DesignReinforcement(plate, GetSlabParameters(plate), demands, ReinfParams(plate).BarPatterns, mDummyProgress, mCheckCancel);

		private ConcretePlateCheck CheckFinalConfiguration(IXRARIX.Design.Plates.Model.DesignPlate plate, PlateDemandSet demands, ISlabReinforcement reinforcement) =>
			new ConcreteSlabCheckProcess(plate, GetSlabParameters(plate).WithReinforcement(reinforcement).WithCheckAll(), demands, mCheckCancel).CalculateUnityChecks() as ConcretePlateCheck;

		private IXRARIX.Design.Plates.Model.DesignPlate MakePlate(Plate p) => new IXRARIX.Design.Plates.Model.DesignPlate(p.ID, mInput.Model.Concrete, p.ToImmutable());

		/// <summary>
		/// Rebuilt on every call. Punching is off and spacing is fixed to the one-way slab option.
		/// The positive and negative minimum ratios both use CustomRhoMin, and environmental
		/// parameters are passed only for ACI 350 codes.
		/// </summary>
		private ConcreteSlabParameters GetSlabParameters(IXRARIX.Design.Plates.Model.DesignPlate plate)
		{
			var crit = mInput.Criteria.ConcreteCriteria;
			return new ConcreteSlabParameters
			(
				codeType: crit.CodeType,
				unitySuccessLimit: crit.UnitySuccessLimit,
				checkPunching: false,
				isHighSeismic: crit.HighSeismic,
				useSeismicOverstrength: crit.UseSeismicOverstrength,
				minimumSteelOption: crit.MinimumSteelOption,
				checkFlexuralAsMin: crit.CheckFlexuralAsMin,
				spacingCheckOption: SpacingCheckOption.ONEWAYSLAB,
				checkAll: false,
				minReinfRatioLongPositiveM: crit.CustomRhoMin,
				minReinfRatioLongNegativeM: crit.CustomRhoMin,
				minimumSteelPlacement: crit.MinimumSteelPlacement,
				reinforcement: ReinfParams(plate).InitializeSlabReinforcement(crit.Fy),
				enviroParameters: ConcreteCodes.IsACI350Spec(crit.CodeType) ? crit.EnviroParameters : null,
				isSizeEffectNeglected: crit.NeglectSizeEffect
			);
		}

		private PlateDesign BuildPlateDesign(ConcretePlateCheck baseResult, IXRARIX.Design.Plates.Model.DesignPlate plate, PlateDemandSet demands, ISlabReinforcement reinf)
		{
			PlateFlexureCheck ConvertFlexureCheck(ConcreteFlexureCheckResult flexure)
				=> BuildFlexureCheck(flexure, GetAssociatedMinSteel(flexure, baseResult));

			// Checks are split by runtime type; anything that is neither flexure nor shear is
			// dropped.
			var flexureChecks = baseResult.Checks.Select(c => c as ConcreteFlexureCheckResult)
													.Where(c => c != null)
													.Select(ConvertFlexureCheck);

			var shearChecks = baseResult.Checks.Select(c => c as ConcreteShearCheckResult)
														.Where(c => c != null)
														.Select(shear => BuildShearCheck(shear));

			// The four minimum-steel demands are passed in the order positive X, positive other
			// direction, negative X, negative other direction.
			return new PlateDesign(Parent(plate), plate, reinf,
								   GetAsMin(baseResult, isPositive: true, isX: true),
								   GetAsMin(baseResult, isPositive: true, isX: false),
								   GetAsMin(baseResult, isPositive: false, isX: true),
								   GetAsMin(baseResult, isPositive: false, isX: false),
								   flexureChecks, shearChecks,
								   demands, error: null, ReinfParams(plate).UseOneLayer);
		}

		/// <summary>
		/// A missing minimum-steel check counts as a demand of 0.
		/// </summary>
		private double GetAsMin(ConcretePlateCheck baseResult, bool isPositive, bool isX) => baseResult.MinSteelCheck(isPositive, isX)?.Unity.Demand ?? 0;

		/// <summary>
		/// Effective depth falls back to 0 when the "d" detail is absent; the spec reference is
		/// always appended, the error text only when one is set.
		/// </summary>
		private static PlateShearCheck BuildShearCheck(ConcreteShearCheckResult shear) =>
				new PlateShearCheck(shear.Point.Location.Point, shear.Point.Location.Index,
										shear.Point.Result.Parent.Name, shear.Point.Result.ResultCaseTag,
										shear.IsXDirection, shear.Unity.Demand, shear.Unity.Capacity, shear.Unity, shear.Unity.TryGetDetailValue("d") ?? 0,
										shear.Unity.Details.Append(new TextDetail("Reference: " + shear.Unity.SpecReference)).MapIf(shear.Unity.Error != null,
										dets => dets.Append(new TextDetail(shear.Unity.Error))));

		private static PlateFlexureCheck BuildFlexureCheck(ConcreteFlexureCheckResult flexure, MinimumSteelCheckResult minSteel)
		{
			Debugging.AssertObject(flexure, "flexure sent to PlateFlexureCheck");
			Debugging.AssertObject(flexure.Details, "flexure details sent to PlateFlexureCheck");
			Debugging.AssertObject(minSteel, "minSteel sent to PlateFlexureCheck");

			var det = flexure.Details;
			// A missing required area becomes 1e10 so it reads as an unreachable requirement.
			var AsFlexReq = det.AsFlexRequired ?? 1e10; // MAXREINFERROR
			var minSteelUnity = minSteel.Unity.Demand;
			// The reported unity is the larger of the flexure and minimum-steel unities, and their
			// details are merged.
			return new PlateFlexureCheck(det.IsPositiveMoment, det.IsXDirection, flexure.Point.Location.Point,
													flexure.Point.Location.Index, flexure.Point.Result.Parent.Name, flexure.Point.Result.ResultCaseTag,
													flexure.Unity.Demand, flexure.Unity.Capacity,
													det.Phi, det.d, AsFlexReq, minSteelUnity, det.AsProvided, Math.Max(flexure.Unity, minSteel.Unity),
													flexure.Unity.Details.Concat(minSteel.Unity.Details).Append(new TextDetail("Flexure: " + flexure.Unity.SpecReference))
																						.Append(new TextDetail("Min. Steel: " + minSteel.Unity.SpecReference)));
		}

		/// <summary>
		/// Pairs a flexure result with the minimum-steel check of the same moment sign and
		/// direction.
		/// </summary>
		private static MinimumSteelCheckResult GetAssociatedMinSteel(ConcreteFlexureCheckResult flexure, ConcretePlateCheck baseResult)
			=> baseResult.MinSteelCheck(flexure.IsPositiveM, flexure.IsXDirection);

		private IConcreteSlabSpec GetSpec() => ConcreteCodes.GetSlabSpecification(mInput.Criteria.ConcreteCriteria.CodeType);

		private PlateDesign HandleFailedDesign(IXRARIX.Design.Plates.Model.DesignPlate plate, PlateDemandSet demands, SlabDesignResult? result)
		{
			// Manual means reinforcement was specified rather than designed; this shapes the
			// printed log and the error.
			var manual = ReinfParams(plate)?.Approach == DesignApproach.Specify;
			// Falls back first to the closest candidate, then to the initial reinforcement from
			// the slab parameters.
			var reinf = result?.Closest() ?? GetSlabParameters(plate).Reinforcement;
			return BuildPlateDesign(CheckFinalConfiguration(plate, demands, reinf), plate, demands, reinf).WithFailure(new PlateDesignError(result?.PrintLog(manual), result?.RepeatedError(), manual, reinf));
		}

		private SlabReinforcement ReinfParams(IXRARIX.Design.Plates.Model.DesignPlate plate) => mInput.Model.Reinforcement(((IPlate)plate).Centroid);

		/// <summary>
		/// Picks the smallest non-hole area whose region contains the plate centroid; for example,
		/// with areas of 500 and 40 both containing it, the ID of the 40 area is returned. It
		/// throws when no area contains the centroid.
		/// </summary>
		public int Parent(IXRARIX.Design.Plates.Model.DesignPlate plate)
		{
			var pt = ((IPlate)plate).Centroid;
			var comps = mInput.Model.Areas.Where(a => !a.IsHole && a.HitTest(pt) == ETAreaHit.AREA_HIT).ToArray();
			if (!comps.Any())
				throw new IXRARIXException("huh?");
			return comps.MinBy(a => a.GrossArea).ID;
		}



	}
}
