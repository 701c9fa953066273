using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// The checks of a concrete column with its interaction diagram.
	/// </summary>
	public sealed class ConcreteColumnCheck : MemberCheck
	{
		public ConcreteColumnCheck(int memberID, IEnumerable<CheckResult> checks, IEnumerable<string> errors, IEnumerable<string> warnings, InteractionDiagram interaction)
			: base(memberID, checks, errors, warnings)
		{
			Interaction = interaction;
		}

		public InteractionDiagram Interaction { get; }

		/// <summary>
		/// The demands the interaction checks were made for.
		/// </summary>
		public IEnumerable<InteractionDemand> Demands() => Checks.OfType<InteractionCheckResult>().Select(c => c.Demand);
	}
}
