/*
 * Runs the punching checks for every group the model gives for the criteria, across every stored
 * result, and turns each group into a PunchingCheck. Work walks groups and results in nested loops
 * and checks cancellation before each result. Check asks the subclass's GetPunchingLoads for the
 * forces inside a boundary and the code specification for a stress capacity. It then scales that
 * stress by bo and d into a force for CheckUnity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// Checks two-way shear at every perimeter of the model for every result: the shear through
	/// the perimeter (from GetPunchingLoads) against the design shear stress of the code times bo
	/// d; with shear reinforcement, at the perimeter next to the support and at the one beyond
	/// the reinforcement. T is the program's result case.
	/// </summary>
	public abstract class PunchingController<T>
	{
		private readonly PunchModel mModel;
		private readonly PunchingCriteria mCriteria;
		private readonly IReadOnlyList<T> mResults;
		private readonly CancellationToken mCancel;

		protected PunchingController(PunchModel model, PunchingCriteria criteria, IEnumerable<T> results, CancellationToken cancel)
		{
			mModel = model;
			mCriteria = criteria;
			// ToList reads the results once, so a lazy source is not enumerated again for each
			// group.
			mResults = results.ToList();
			mCancel = cancel;
		}

		/// <summary>
		/// The forces on the slab inside the boundary in one result.
		/// </summary>
		protected abstract PunchingDemand GetPunchingLoads(T result, IPolygon3D punchBoundary);

		public IEnumerable<PunchingCheck> Work()
		{
			var spec = ConcreteCodes.GetSpecification(mCriteria.CodeType);
			var checks = new List<PunchingCheck>();
			foreach (var group in mModel.Groups(mCriteria))
			{
				// A group with no perimeter length would have zero capacity, so it is skipped and
				// produces no PunchingCheck.
				if (group.Bo <= 0)
				{
					continue;
				}
				var results = new List<PunchingCheck.CheckResult>();
				foreach (var result in mResults)
				{
					mCancel.ThrowIfCancellationRequested();
					results.Add(Check(spec, group, result));
				}
				checks.Add(new PunchingCheck(group.Name, results, group.Ids, group.Perimeter.Reinforcement?.Display ?? "None"));
			}
			return checks;
		}

		private PunchingCheck.CheckResult Check(ConcreteSpec spec, PunchGroup group, T result)
		{
			var perimeter = group.Perimeter;
			double fc = perimeter.Concrete.Fc, d = perimeter.d;
			var demand = GetPunchingLoads(result, perimeter.InnerBoundary);
			var reinforcement = perimeter.Reinforcement;
			// Without reinforcement only the perimeter next to the support is checked.
			if (reinforcement == null)
			{
				var strength = spec.PunchingStress(fc, d, group.Bo, group.Beta, group.Location, mCriteria.NeglectSizeEffect);
				// The capacity force is stress × bo × d; for example, a stress of 0.2 with bo 80
				// and d 10 gives 160.
				var unity = CheckUnity.FromDemand(demand.Vu, strength.Capacity * group.Bo * d, ETUnit.FORCE_UNIT, strength.Reference);
				foreach (var detail in strength.Details)
				{
					unity = unity.WithDetail(detail);
				}
				return new PunchingCheck.CheckResult(perimeter.InnerBoundary, demand, unity);
			}

			var inner = spec.PunchingStressReinforced(fc, d, group.Bo, group.Beta, group.Location, mCriteria.NeglectSizeEffect, reinforcement.IsStuds, reinforcement.Av, reinforcement.Fyt, reinforcement.Spacing);
			var innerUnity = CheckUnity.FromDemand(demand.Vu, inner.Capacity * group.Bo * d, ETUnit.FORCE_UNIT, inner.Reference);
			var details = inner.Details.Append(new PhysicalDetail("boInner", group.Bo, ETUnit.LENGTH_SMALL_UNIT)).ToList();
			// The perimeter beyond the reinforcement is checked only when it exists and has
			// positive length. Its load is read inside that larger boundary.
			if (perimeter.OuterBoundary != null && group.BoOuter > 0)
			{
				var outerDemand = GetPunchingLoads(result, perimeter.OuterBoundary);
				var outer = spec.PunchingStressOutside(fc, d, group.BoOuter, mCriteria.NeglectSizeEffect);
				var outerUnity = CheckUnity.FromDemand(outerDemand.Vu, outer.Capacity * group.BoOuter * d, ETUnit.FORCE_UNIT, outer.Reference);
				details.Add(new PhysicalDetail("boOuter", group.BoOuter, ETUnit.LENGTH_SMALL_UNIT));
				details.Add(new PhysicalDetail("Vu,outer", outerDemand.Vu, ETUnit.FORCE_UNIT));
				details.Add(new PhysicalDetail("φVn,outer", outerUnity.Capacity, ETUnit.FORCE_UNIT));
				// The outer check uses the same d as the inner one, so its d detail would repeat.
				details.AddRange(outer.Details.Where(x => x.Name != "d"));
				// The larger ratio governs: inner 0.8 and outer 0.9 report the outer unity. The
				// details of both perimeters are still attached, and the returned boundary is
				// always the inner one.
				if (outerUnity.Ratio > innerUnity.Ratio)
				{
					innerUnity = outerUnity;
				}
			}
			foreach (var detail in details)
			{
				innerUnity = innerUnity.WithDetail(detail);
			}
			return new PunchingCheck.CheckResult(perimeter.InnerBoundary, demand, innerUnity);
		}
	}
}
