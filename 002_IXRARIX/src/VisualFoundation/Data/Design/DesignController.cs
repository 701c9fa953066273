/*
 * Runs a foundation design pass and packages its outcome. DesignController.CheckAll validates the
 * criteria and load combinations. It then runs the slab, grade beam, punching, pile, pier and
 * bearing checks in sequence, reporting each stage through the shared progress object, and wraps
 * the outputs in a DesignResult. A DesignResult holds either an error with empty result lists or
 * copies of the check lists, and its unity properties reduce those lists to maximum ratios. The
 * static helpers on DesignController convert load combinations and design parameters into
 * design-library types.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Model;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
	/// <summary>
	/// Either an error result, whose lists are all empty, or a successful result with default task
	/// info; the unity properties read the lists in both cases.
	/// </summary>
	internal class DesignResult : IPipelineResult
	{
		private readonly TaskInfo mTaskInfo;

		private readonly IReadOnlyList<MemberCheck> mBeamResults;

		private readonly IReadOnlyList<PlateDesign> mMeshResults;

		private readonly IReadOnlyList<PileCheck> mPileResults;

		private readonly IReadOnlyList<MemberCheck> mPierResults;

		private readonly BearingDesign mBearingResults;

		private readonly IReadOnlyList<PunchingCheck> mPunchingResults;

		public TaskInfo TaskInfo => mTaskInfo;

		public IReadOnlyList<MemberCheck> MemberResults => mBeamResults;

		public IReadOnlyList<PlateDesign> MeshResults => mMeshResults;

		public IReadOnlyList<PileCheck> PileResults => mPileResults;

		public IReadOnlyList<MemberCheck> PierResults => mPierResults;

		public BearingDesign BearingResults => mBearingResults;

		public IReadOnlyList<PunchingCheck> PunchingResults => mPunchingResults;

		/// <summary>
		/// Every list starts empty and bearing uses BearingDesign.Empty, so consumers can enumerate
		/// an error result's checks without null tests.
		/// </summary>
		public DesignResult(PipelineError error)
		{
			Debugging.AssertObject(error, "error sent to DesignResult");
			mTaskInfo = new TaskInfo(error);
			mBeamResults = ImmutableList<MemberCheck>.Empty;
			mMeshResults = ImmutableList<PlateDesign>.Empty;
			mPileResults = ImmutableList<PileCheck>.Empty;
			mPierResults = ImmutableList<MemberCheck>.Empty;
			mBearingResults = BearingDesign.Empty;
			mPunchingResults = ImmutableList<PunchingCheck>.Empty;
		}

		public DesignResult(IEnumerable<MemberCheck> beamResults, IEnumerable<PlateDesign> meshResults, IEnumerable<PunchingCheck> punchingResults, IEnumerable<PileCheck> pileResults, IEnumerable<MemberCheck> pierResults, BearingDesign bearingResults)
		{
			Debugging.AssertObject(beamResults, "no error but null result cases in DesignResult");
			Debugging.AssertObject(meshResults, "no error but null result cases in DesignResult");
			Debugging.AssertObject(punchingResults, "no error but null punching results in DesignResult");
			Debugging.AssertObject(pileResults, "no error but null pile results in DesignResult");
			Debugging.AssertObject(pierResults, "no error but null pier results in DesignResult");
			Debugging.AssertObject(bearingResults, "no error but null bearing results in DesignResult");
			mTaskInfo = TaskInfo.Default;
			// ToImmutableArray copies each sequence once here, so later changes to the caller's
			// collections or repeated lazy enumeration cannot alter the stored results.
			mBeamResults = beamResults.ToImmutableArray();
			mMeshResults = meshResults.ToImmutableArray();
			mPunchingResults = punchingResults.ToImmutableArray();
			mPileResults = pileResults.ToImmutableArray();
			mPierResults = pierResults.ToImmutableArray();
			mBearingResults = bearingResults;
		}

		/// <summary>
		/// Only WithLog uses this constructor: the new instance shares the same immutable lists and
		/// differs only in task info that carries the log.
		/// </summary>
		private DesignResult(DesignResult other, PipelineLog log)
		{
			mTaskInfo = other.TaskInfo.WithLog(log);
			mBeamResults = other.MemberResults;
			mMeshResults = other.MeshResults;
			mPileResults = other.PileResults;
			mPierResults = other.PierResults;
			mBearingResults = other.BearingResults;
			mPunchingResults = other.PunchingResults;
		}

		IPipelineResult IPipelineResult.WithLog(PipelineLog log)
		{
			return new DesignResult(this, log);
		}

		public double WorstUnity
		{
			get
			{
				if (TaskInfo.Error == null)
				{
					// Pier unity is included in this maximum, so pier checks raise the worst
					// ratio reported here.
					return MoreLinq.Enumerate(PlateUnity, BeamUnity, PunchingUnity, PileUnity, BearingUnity, PierUnity).Max();
				}
				// An error result reports a fixed 10.0 rather than a value computed from its empty
				// lists.
				return 10.0;
			}
		}

		/// <summary>
		/// Slab unity is the larger of the flexure and shear maxima, e.g. 0.85 flexure and 0.92
		/// shear gives 0.92.
		/// </summary>
		public double PlateUnity => Math.Max(PlateFlexureUnity, PlateShearUnity);

		public double PlateFlexureUnity => FlatUnity(MeshResults, (PlateDesign r) => r.FlexureChecks, (PlateFlexureCheck c) => c.Unity);

		public double PlateShearUnity => FlatUnity(MeshResults, (PlateDesign r) => r.ShearChecks, (PlateShearCheck c) => c.Unity);

		public double BeamUnity => MaxUnity(MemberResults, (MemberCheck r) => r.WorstUnity);

		public double PunchingUnity => MaxUnity(PunchingResults, (PunchingCheck r) => r.WorstCaseUnity);

		public double PileUnity => MaxUnity(PileResults, (PileCheck r) => r.WorstCaseUnity);

		public double PierUnity => MaxUnity(PierResults, (MemberCheck r) => r.WorstUnity);

		public double BearingUnity => BearingResults.MaxUnity;

		/// <summary>
		/// Null entries are dropped before the maximum is taken; the value for an empty sequence is
		/// whatever MaxOrValue yields.
		/// </summary>
		private static double MaxUnity<T>(IEnumerable<T> checks, Func<T, double> unitySelector)
		{
			return checks.Where((T r) => r != null).MaxOrValue(unitySelector);
		}

		/// <summary>
		/// Null parent designs are skipped, each remaining design's child checks are flattened into
		/// one sequence, and that whole sequence goes to MaxUnity, which also drops null checks.
		/// </summary>
		private static double FlatUnity<TP, TC>(IEnumerable<TP> parents, Func<TP, IEnumerable<TC>> flattener, Func<TC, double> unitySelector)
		{
			return parents.Where((TP p) => p != null).SelectMany(flattener.Invoke).Map((IEnumerable<TC> checks) => MaxUnity(checks, unitySelector));
		}
	}
	internal class DesignController
	{
		private readonly EventTaskProgress mProgress;

		private readonly CancellationToken mCheckCancel;

		private readonly DesignInput mInput;

		public DesignController(DesignInput input, EventTaskProgress progress, CancellationToken checkCancel)
		{
			mProgress = progress;
			mCheckCancel = checkCancel;
			mInput = input;
		}

		public DesignResult CheckAll()
		{
			// The ?? chain returns the first non-null validation message, so the concrete criteria
			// are checked only when the general criteria pass.
			string text = mInput.Criteria.IsValid() ?? mInput.Criteria.ConcreteCriteria.IsValid();
			if (text != null)
			{
				return new DesignResult("Invalid Design Parameters: " + text);
			}
			// Strength combinations are required for any run; allowable and
			// allowable-with-deflection combinations count as service cases.
			bool flag = mInput.AnalysisResults.Any((ResultCase r) => r.Parent.CombinationType == CombinationType.Strength);
			bool flag2 = mInput.AnalysisResults.Any((ResultCase r) => r.Parent.CombinationType == CombinationType.Allowable || r.Parent.CombinationType == CombinationType.AllowableAndDeflections);
			if (flag)
			{
				// Service cases are required only when bearing pressure is checked at service
				// level or some pile's soil capacity is demanded at service level.
				if ((mInput.Criteria.BearingPressureType == GeotechCheckLevel.Service && !flag2) || (mInput.Piles.Any((DesignPile p) => p.SoilCapacity.DemandLevel == GeotechCheckLevel.Service) && !flag2))
				{
					return new DesignResult("No service cases for bearing or pile checks.  Add them in Load Case Manager.");
				}
				// An already open progress session is reused rather than restarted.
				if (!mProgress.IsOpen)
				{
					mProgress.StartNew("Foundation Design");
				}
				mProgress.Cycle = true;
				mProgress.ProgressMessage = "Designing Foundation Slab";
				// The slab is designed first because the punching shear stage below takes these
				// plate designs as input.
				IReadOnlyList<PlateDesign> reinforcementChecks = PlateDesigner.DesignAll(mInput, mCheckCancel);
				mProgress.ProgressMessage = "Designing Grade Beams";
				IReadOnlyList<MemberCheck> gradeBeamChecks = BeamDesigner.DesignMany(mInput.GradeBeams, mInput.Model, mInput.Criteria, mInput.AnalysisResults);
				mProgress.ProgressMessage = "Checking Punching Shear";
				IEnumerable<PunchingCheck> punchingChecks = PunchingController.CheckPunching(mInput, reinforcementChecks, mCheckCancel);
				mProgress.ProgressMessage = "Checking Pile Capacity";
				IReadOnlyList<PileCheck> pileChecks = PileDesigner.CheckMany(mInput.Piles, mInput.AnalysisResults, mCheckCancel);
				mProgress.ProgressMessage = "Checking Pier Capacity";
				IReadOnlyList<MemberCheck> pierChecks = PierDesigner.CheckMany(mInput.Piers, mInput.AnalysisResults, mCheckCancel);
				mProgress.ProgressMessage = "Checking Bearing Capacity";
				BearingDesign bearing = BearingDesignController.Check(mInput);
				// The early returns above exit before Cycle is set, so only this path needs to
				// clear it.
				mProgress.Cycle = false;
				return new DesignResult(gradeBeamChecks, reinforcementChecks, punchingChecks, pileChecks, pierChecks, bearing);
			}
			return new DesignResult("No strength cases for concrete checks. Add them in Load Case Manager.");
		}

		public static FactoredCombinationInfo GetFCInfo(Loads.FactoredCombination fc)
		{
			return new FactoredCombinationInfo(fc.CombinationType, fc.Name, fc.EffectiveEquation, fc.ID);
		}

		/// <summary>
		/// Each service case and factor pair becomes a CombinationCase built from the case ID, its
		/// load source and the factor; resultTag is passed through unchanged.
		/// </summary>
		public static ParentCombination MakeDesignParent(Loads.FactoredCombination combo, int resultTag)
		{
			return new ParentCombination(combo.Name, resultTag, combo.IsSeismicOS, null, combo.DeflectionType, combo.CombinationType, combo.IsConstruction, combo.CasesAndFactors.Select((KeyValuePair<Loads.ServiceCase, double> f) => new CombinationCase(f.Key.ID, f.Key.LoadSource, f.Value)));
		}

		/// <summary>
		/// Returns KPair.One when neither axis has an override; otherwise a missing axis falls back
		/// to 1.0, so a Ky override of 0.8 with no Kz gives (0.8, 1.0), both flagged as not
		/// tension.
		/// </summary>
		public static KPair GetK(ParametersBuilder parameters)
		{
			double? yOverride = parameters.Ky.Override;
			double? zOverride = parameters.Kz.Override;
			if (!yOverride.HasValue && !zOverride.HasValue)
			{
				return KPair.One;
			}
			return new KPair(yOverride ?? 1.0, isYTension: false, zOverride ?? 1.0, isZTension: false);
		}

		/// <summary>
		/// Starts from default criteria in the chosen unit system, then toggles the column
		/// reinforcement pattern only when its round or rectangular shape disagrees with the
		/// section, e.g. a round section with a rectangular default pattern is switched to round.
		/// </summary>
		public static ConcreteParametersBuilder GetParameters(bool sectionIsRound, bool useMetric)
		{
			ConcreteParametersBuilder concreteParametersBuilder = new ConcreteParametersBuilder(new DesignParameterCriteria(LoadCaseSummary.Default, useMetric));
			if (sectionIsRound != concreteParametersBuilder.ColumnReinforcement.IsRoundPattern())
			{
				concreteParametersBuilder.ColumnReinforcement = concreteParametersBuilder.ColumnReinforcement.ToggleRoundRectangle();
			}
			return concreteParametersBuilder;
		}
	}
}
