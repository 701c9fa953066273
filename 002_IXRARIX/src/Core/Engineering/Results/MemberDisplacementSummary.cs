using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Extreme local y displacement over every station of the given members.
	/// </summary>
	public class MemberDisplacementSummary : ResultSummary
	{
		public MemberDisplacementSummary(IMemberResult result)
			: this(new[] { result })
		{
		}

		public MemberDisplacementSummary(IEnumerable<IMemberResult> results)
		{
			Dy = MemberForceSummary.Range(results.ToList(), MemberDisplacement.Dy, ETUnit.LENGTH_SMALL_UNIT);
		}

		/// <summary>
		/// The envelope of the summaries; a zero "empty" range when there are none.
		/// </summary>
		public MemberDisplacementSummary(IEnumerable<MemberDisplacementSummary> summaries)
		{
			Dy = ResultRange.EnvelopeOrEmpty(summaries.Select(s => s.Dy), ETUnit.LENGTH_SMALL_UNIT);
		}

		public ResultRange Dy { get; }
	}
}
