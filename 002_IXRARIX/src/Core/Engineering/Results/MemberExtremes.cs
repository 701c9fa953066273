/*
 * Builds and holds four read-only summaries of global displacements, member displacements, forces
 * and stresses, all created from one set of member results.
 */
using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results {
	public class MemberExtremes {
		public readonly GlobalDisplacementSummary GlobalDisplacements;
		public readonly MemberDisplacementSummary Displacements;
		public readonly MemberForceSummary Forces;
		public readonly MemberStressSummary Stresses;

		/// <summary>
		/// The same sequence object goes to all four summary constructors, in field order.
		/// </summary>
		public MemberExtremes(System.Collections.Generic.IEnumerable<IMemberResult> forces) {
			GlobalDisplacements = new GlobalDisplacementSummary(forces);
			Displacements = new MemberDisplacementSummary(forces);
			Forces = new MemberForceSummary(forces);
			Stresses = new MemberStressSummary(forces);
		}
	}
}
