using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.FEA.Engine;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results.Engine;

namespace IXRARIX.FEA
{
	/// <summary>
	/// An analysis model with its load cases. PerformTheAnalysis solves every case, linearly,
	/// again and again while one-way springs, members or supports change state, and keeps one
	/// result case per load case.
	/// </summary>
	public class StructuralProject
	{
		private readonly List<StaticLoadCase> mLoadCases = new List<StaticLoadCase>();
		private readonly List<ResultCase> mResults = new List<ResultCase>();

		/// <param name="structureType">The program's structure type: an enum value named PlaneTruss,
		/// PlaneFrame, SpaceTruss or SpaceFrame. A truss only stretches its members, a frame also
		/// bends them; a plane structure moves only in the global X-Y plane.</param>
		/// <param name="lockUnstableDOFs">Fix the degrees of freedom nothing stiffens (and log
		/// them); otherwise such a model stops the analysis.</param>
		/// <param name="supportAction">How the supported translations along the vertical act: a
		/// compression-only support lets its node lift off.</param>
		public StructuralProject(AnalysisCriteria criteria, Enum structureType, TaskProgress progress, Action checkForCancel, bool lockUnstableDOFs, OneWayAction supportAction)
		{
			Criteria = criteria;
			string type = structureType.ToString();
			IsPlane = type == "PlaneTruss" || type == "PlaneFrame";
			IsTruss = type == "PlaneTruss" || type == "SpaceTruss";
			if (!IsPlane && !IsTruss && type != "SpaceFrame")
			{
				throw new IXRARIXException("Unknown structure type " + type + ".");
			}
			Progress = progress;
			CheckForCancel = checkForCancel ?? (() => { });
			LockUnstableDOFs = lockUnstableDOFs;
			SupportAction = supportAction;
			theModel = new StructuralModel();
		}

		public AnalysisCriteria Criteria { get; }

		/// <summary>
		/// The structure moves only in the global X-Y plane.
		/// </summary>
		public bool IsPlane { get; }

		/// <summary>
		/// The members only stretch.
		/// </summary>
		public bool IsTruss { get; }

		public TaskProgress Progress { get; }

		public Action CheckForCancel { get; }

		public bool LockUnstableDOFs { get; }

		public OneWayAction SupportAction { get; }

		public StructuralModel theModel { get; }

		public IReadOnlyList<StaticLoadCase> LoadCases => mLoadCases;

		public IReadOnlyList<ResultCase> Results => mResults;

		public void Add(StaticLoadCase loadCase)
		{
			mLoadCases.Add(loadCase);
		}

		/// <summary>
		/// Throws FEAStopException for a model that cannot be solved.
		/// </summary>
		public void PerformTheAnalysis()
		{
			mResults.Clear();
			mResults.AddRange(new Analysis(this).Run());
		}
	}
}
