using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Plates.Results
{
	/// <summary>
	/// Every check of one plate.
	/// </summary>
	public class PlateCheck
	{
		public PlateCheck(int plateID, IEnumerable<CheckResult> checks)
		{
			PlateID = plateID;
			Checks = checks.ToImmutableArray();
		}

		public int PlateID { get; }

		public IReadOnlyList<CheckResult> Checks { get; }

		public double WorstUnity => Checks.Select(c => c.Unity.Ratio).DefaultIfEmpty(0.0).Max();
	}
}
