/*
 * Holds one perimeter's punching results, one CheckResult per result case, with the IDs of the
 * supports inside it and a text for its reinforcement. The constructor copies both lists into
 * immutable lists and picks the largest-area boundary among the results. WorstCheck and
 * WorstCaseUnity search those results again on each read for the highest unity ratio.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// The punching checks of one perimeter (one support or a group of them) in every strength
	/// combination.
	/// </summary>
	public sealed class PunchingCheck
	{
		public sealed class CheckResult
		{
			public CheckResult(IPolygon3D boundary, PunchingDemand demand, CheckUnity unity)
			{
				Boundary = boundary;
				Demand = demand;
				Unity = unity;
			}

			public IPolygon3D Boundary { get; }
			public PunchingDemand Demand { get; }
			public CheckUnity Unity { get; }
		}

		public PunchingCheck(string groupName, IEnumerable<CheckResult> checks, IEnumerable<int> objects, string reinfDisplay)
		{
			Debugging.AssertObject(checks, "checks sent to PunchingCheck");
			Debugging.AssertString(reinfDisplay, "reinforcement sent to PunchingCheck");
			GroupName = groupName;
			Checks = checks.ToImmutableList();
			Objects = objects.ToImmutableList();
			ReinfDisplay = reinfDisplay;
			// With no checks, FirstOrDefault leaves Boundary null.
			Boundary = Checks.Select(c => c.Boundary).OrderByDescending(b => b.Area).FirstOrDefault();
		}

		public string GroupName { get; }
		public IReadOnlyList<CheckResult> Checks { get; }

		/// <summary>
		/// The IDs of the supports inside the perimeter.
		/// </summary>
		public IReadOnlyList<int> Objects { get; }

		public string ReinfDisplay { get; }

		public IPolygon3D Boundary { get; }

		/// <summary>
		/// OrderByDescending is a stable sort, so when two ratios tie the earlier check wins; an
		/// empty list gives null.
		/// </summary>
		public CheckResult WorstCheck => Checks.OrderByDescending(c => c.Unity.Ratio).FirstOrDefault();

		/// <summary>
		/// An empty list reports 0 here instead of throwing.
		/// </summary>
		public double WorstCaseUnity => WorstCheck?.Unity.Ratio ?? 0.0;
	}
}
