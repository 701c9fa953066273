/*
 * Holds the stability outcome of one factored load combination: one sliding check, one uplift
 * check and a list of overturning checks, with the weakest overturning check chosen by lowest
 * factor of safety. The constructor asserts its inputs and stores the overturning checks as an
 * immutable snapshot, so later changes to the caller's sequence do not reach this object.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    /// <summary>
    /// This class represents the stability of a single loading combination. A stability condition 
    /// is stable if all itents of the condition are stable.
    /// </summary>
    public class StabilityCheck
    {
        private readonly FactoredCombinationInfo _fcInfo;
        private readonly SlidingCheck _sliding;
        private readonly UpliftCheck _uplift;
        private readonly IReadOnlyList<OverturningCheck> _overturning;

        public FactoredCombinationInfo FCInfo => _fcInfo;

        public SlidingCheck Sliding => _sliding;

        public UpliftCheck Uplift => _uplift;

        public IReadOnlyList<OverturningCheck> Overturning => _overturning;

        /// <summary>
        /// The lowest factor of safety is the worst case; MinBy needs at least one item, which the
        /// constructor asserts.
        /// </summary>
        public OverturningCheck WorstOverturning =>
            Overturning.MinBy(ovt => ovt.FactorOfSafety);

        public StabilityCheck(FactoredCombinationInfo fcInfo, SlidingCheck sliding,
            UpliftCheck uplift, IEnumerable<OverturningCheck> overturning)
        {
            Debugging.AssertObject(@sliding, "Sliding Check cannot be null in the Stability Details");
            Debugging.AssertObject(@uplift, "Uplift Check cannot be null in the Stability Details");
            Debugging.AssertObject(@overturning, "Overturning Checks cannot be null in the Stability Details");
            Debugging.AssertCondition(@overturning.Any(), "Overturning Checks cannot be empty in the Stability Details");
            Debugging.AssertCondition(!@overturning.Where(check => check is null).Any(), 
                "Overturning Checks cannot contain null items in the Stability Details");

            _fcInfo = fcInfo;
            _sliding = @sliding;
            _uplift = @uplift;
            // Copying fixes the contents at construction, even if the source is a lazy sequence.
            _overturning = ImmutableList.ToImmutableList(@overturning);
        }
    }
}
