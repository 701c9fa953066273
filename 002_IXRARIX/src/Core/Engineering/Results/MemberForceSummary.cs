/*
 * Summarises Fx, Vy, Mx and Mz over members as ranges. The results constructor takes one range per
 * member over all its stations and combines them. The summaries constructor envelopes existing
 * summaries component by component. The internal Range method is also used by the displacement and
 * stress summaries.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Extreme internal forces over every station of the given members.
	/// </summary>
	public class MemberForceSummary : ResultSummary
	{
		public MemberForceSummary(IMemberResult result)
			: this(new[] { result })
		{
		}

		public MemberForceSummary(IEnumerable<IMemberResult> results)
		{
			// The results are listed once because they are enumerated once per component.
			var list = results.ToList();
			Fx = Range(list, MemberForce.Fx, ETUnit.FORCE_UNIT);
			Vy = Range(list, MemberForce.Vy, ETUnit.FORCE_UNIT);
			Mx = Range(list, MemberForce.Mx, ETUnit.MOMENT_UNIT);
			Mz = Range(list, MemberForce.Mz, ETUnit.MOMENT_UNIT);
		}

		/// <summary>
		/// The envelope of the summaries; zero "empty" ranges when there are none.
		/// </summary>
		public MemberForceSummary(IEnumerable<MemberForceSummary> summaries)
		{
			var list = summaries.ToList();
			Fx = ResultRange.EnvelopeOrEmpty(list.Select(s => s.Fx), ETUnit.FORCE_UNIT);
			Vy = ResultRange.EnvelopeOrEmpty(list.Select(s => s.Vy), ETUnit.FORCE_UNIT);
			Mx = ResultRange.EnvelopeOrEmpty(list.Select(s => s.Mx), ETUnit.MOMENT_UNIT);
			Mz = ResultRange.EnvelopeOrEmpty(list.Select(s => s.Mz), ETUnit.MOMENT_UNIT);
		}

		public ResultRange Fx { get; }

		public ResultRange Vy { get; }

		public ResultRange Mx { get; }

		public ResultRange Mz { get; }

		internal static ResultRange Range<T>(IEnumerable<IMemberResult> results, T type, ETUnit unit)
		{
			// The cast to ILineResult<T> picks one of the three indexers that IMemberResult
			// carries; for example, MemberStress.Fcmax selects the stress indexer. Each member's
			// range is tagged with its MemberName.
			return ResultRange.Of(results.Select(r => ResultRange.Of(Enumerable.Range(0, r.Locations).Select(i => ((ILineResult<T>)r)[type, i]), unit, r.MemberName)), unit);
		}
	}
}
