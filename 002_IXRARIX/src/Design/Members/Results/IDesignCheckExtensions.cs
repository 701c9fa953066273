using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Demands;

namespace IXRARIX.Design.Members.Results
{
	public static class IDesignCheckExtensions
	{
		/// <summary>
		/// The checks made for the result cases the filter takes; checks of the section alone (no
		/// case) are always kept.
		/// </summary>
		public static IEnumerable<CheckResult> Checks(this MemberCheck check, Func<DemandParent, bool> caseFilter) =>
			check?.Checks.Where(c => c.Point?.Parent == null || caseFilter(c.Point.Parent)) ?? Enumerable.Empty<CheckResult>();
	}
}
