/*
 * A check result that also carries the interaction demand behind its unity; the demand is set once
 * in the constructor and exposed read-only.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
    public class InteractionCheckResult : CheckResult
    {
        private readonly InteractionDemand _demand;
        public InteractionDemand Demand { get { return _demand; } }

        public InteractionCheckResult(CheckType type, CheckPoint point, CheckUnity unity, InteractionDemand demand)
            : base(type, point, unity)
        {
            // Asserts that demand is present before it is stored.
            Debugging.AssertObject(demand, nameof(demand) + " sent to InteractionCheckResult");
            _demand = demand;
        }
    }
}
