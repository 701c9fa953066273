/*
 * Runs member design checks on foundation piers against a list of analysis result cases. CheckMany
 * passes each pier through CheckPier in input order, so the returned list lines up with the input.
 * It holds null for piers whose parameters are disabled or whose length is zero. CheckPier builds
 * the pier's section and gathers one demand set per result case that has a result for this pier.
 * It then hands the column to MemberChecker. Any exception becomes a MemberCheck on that pier that
 * carries the message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Model;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using static IXRARIX.VisualFoundation.Data.Design.DesignController;

namespace IXRARIX.VisualFoundation.Data.Design
{
	public class PierDesigner
	{
		public static IReadOnlyList<MemberCheck> CheckMany(IReadOnlyList<DesignPier> designPiers, IReadOnlyList<ResultCase> results, CancellationToken cancel)
		{
			return designPiers.Select(designPier => CheckPier(designPier, results, cancel)).ToImmutableArray();
		}

		private static MemberCheck CheckPier(DesignPier designPier, IReadOnlyList<ResultCase> results, CancellationToken cancel)
		{
			try
			{
				ConcreteParametersBuilder parameters = designPier.Parameters;
				if (!parameters.Enabled)
				{
					return null;
				}
				Pier pier = designPier.Pier;
				if (DoubleUtility.IsZero(pier.Length))
				{
					return null;
				}
				// ACI 318 codes check a section reduced by the pier's area reduction factor, and
				// other codes use the full section.
				ISection section = ConcreteCodes.IsACI318Spec(designPier.Parameters.CodeType) ? pier.BuildReducedSection(designPier.AreaReductionFactor) : pier.BuildSection();
				// Octagonal piers, and piers whose section could not be built, get a MemberCheck
				// holding a message instead of a check result.
				if (pier.Shape == PierShape.Octagon || section == null)
				{
					return new MemberCheck(pier.ID, "Pier's shape isn't supported for design checks.");
				}
				// The pier is modelled as an unbraced column over its whole length, with the
				// effective length factors taken from the parameters.
				return MemberChecker.Check(new IXRARIX.Design.Members.Model.DesignMember(pier.ID, pier.Material, section, pier.Length, null, Bracing.MakeUnbraced(pier.Length), GetK(parameters), Framing.Column, MakeAllDemands(results, pier)), parameters.ToImmutable(), cancel);
			}
			catch (Exception e)
			{
				// An exception from building or checking is reported on this pier only, so the
				// remaining piers in CheckMany are still checked.
				return new MemberCheck(designPier.Pier.ID, "Pier design failed.\nDetails: " + e.Message);
			}
		}

		private static IReadOnlyList<MemberDemands> MakeAllDemands(IReadOnlyList<ResultCase> results, Pier pier)
		{
			// Result cases with no result for this pier return null from MakeDemands and are
			// dropped, so the list can be shorter than results.
			return (from result in results
				select MakeDemands(result, pier) into demand
				where demand != null
				select demand).ToList();
		}

		internal static MemberDemands MakeDemands(ResultCase resultCase, Pier pier)
		{
			// Takes the first pier result whose model object compares equal to this pier, and
			// yields null when there is none.
			IMemberResult core = resultCase.PierResults.FirstOrDefault((PierResult pr) => pr.ModelObject == pier)?.Core;
			ParentCombination designResult = DesignController.MakeDesignParent(resultCase.Parent, resultCase.Tag);
			if (core == null)
			{
				return null;
			}
			return new MemberDemands(false, false, false, designResult, core, pier.ID, 1.0, 1.0);
		}
	}
}
