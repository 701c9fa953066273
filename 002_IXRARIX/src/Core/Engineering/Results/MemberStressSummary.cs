using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Smallest and largest combined stress over every station of the given members.
	/// </summary>
	public class MemberStressSummary : ResultSummary
	{
		public MemberStressSummary(IEnumerable<IMemberResult> results)
		{
			var list = results.ToList();
			var max = MemberForceSummary.Range(list, MemberStress.Fcmax, ETUnit.STRESS_UNIT);
			var min = MemberForceSummary.Range(list, MemberStress.Fcmin, ETUnit.STRESS_UNIT);
			Combined = max.Envelope(min);
		}

		public ResultRange Combined { get; }
	}
}
