/*
 * Summarises the stability checks of all load combinations. For sliding, uplift and overturning,
 * it picks the check with the lowest factor of safety across combinations and turns it into a
 * unity ratio against the allowed factor. The largest of the three unities decides stability, the
 * status and the texts shown to the user. Every derived property recomputes from the stored checks
 * on each access.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using IXRARIX.Core.Utility;

using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    public class StabilityResult : IStabilityItem
    {
        private readonly IReadOnlyList<StabilityCheck> _checks;
        private readonly double _slidingFSAllowed;
        private readonly double _upliftFSAllowed;
        private readonly double _overturningFSAllowed;

        public IReadOnlyList<StabilityCheck> Checks => _checks;

        public double SlidingFSAllowed => _slidingFSAllowed;

        public double UpliftFSAllowed => _upliftFSAllowed;

        public double OverturningFSAllowed => _overturningFSAllowed;

        public StabilityResult(IEnumerable<StabilityCheck> stabilityChecks,
            double slidingFSAllowed, double upliftFSAllowed, double overturningFSAllowed)
        {
            // A null sequence becomes an empty list. With no checks, every worst check is null and
            // each unity falls back to 10, so the result reports unstable.
            _checks = stabilityChecks?.ToImmutableList() ?? ImmutableList<StabilityCheck>.Empty;
            _slidingFSAllowed = slidingFSAllowed;
            _upliftFSAllowed = upliftFSAllowed;
            _overturningFSAllowed = overturningFSAllowed;
        }

        public SlidingCheck WorstSliding =>
            WorstCheck(Checks, c => c.Sliding);

        public UpliftCheck WorstUplift =>
            WorstCheck(Checks, c => c.Uplift);

        public OverturningCheck WorstOverturning =>
            WorstCheck(Checks, c => c.WorstOverturning);

        public double WorstSlidingUnity => Unity(SlidingFSAllowed, WorstSliding);

        public double WorstUpliftUnity => Unity(UpliftFSAllowed, WorstUplift);

        public double WorstOverturningUnity => Unity(OverturningFSAllowed, WorstOverturning);

        /// <summary>
        /// The governing unity is the largest of the three; for example, sliding 0.75, uplift 0.4
        /// and overturning 1.25 give 1.25.
        /// </summary>
        public double WorstUnity =>
            ImmutableList<double>.Empty
                .Add(WorstSlidingUnity)
                .Add(WorstUpliftUnity)
                .Add(WorstOverturningUnity)
                .Max();

        public double SmallestCalculatedFS =>
            ImmutableList<double>.Empty
                .Add(WorstSliding.FactorOfSafety)
                .Add(WorstUplift.FactorOfSafety)
                .Add(WorstOverturning.FactorOfSafety)
                .Min();

        public bool IsStable =>
            WorstUnity <= 1;

        /// <summary>
        /// Values below 0.1 are shown as a bound rather than as a two-decimal number.
        /// </summary>
        public string Text =>
            WorstUnity < 0.1 ? 
                $"Stability Unity: < 0.1" : 
                $"Stability Unity: {WorstUnity:F2}";

        public string FlyOverText => 
            IsStable ? 
                "The foundation is stable for overturning, sliding, and uplift.\nClick to change foundation dimensions." :
                "The foundation is unstable. You must reduce loads or increase foundation size.\nClick to change foundation dimensions.";

        public CurrentStatus Status => 
            IsStable ? 
                CurrentStatus.COMPLETED : 
                CurrentStatus.FAILED;

        public IReadOnlyList<IReportTable> Tables => ImmutableList<IReportTable>.Empty;

        /// <summary>
        /// Unity is the allowed factor divided by the calculated factor. For example, allowed 1.5
        /// and calculated 2.0 give 0.75 (stable), while calculated 1.2 gives 1.25 (unstable). A
        /// missing check or a zero factor gives 10, so it counts as failing and avoids dividing by
        /// zero.
        /// </summary>
        private static double Unity(double allowed, IStabilityCheckItem check) =>
            check == null || check.FactorOfSafety.IsZero() ? 10 : allowed / check.FactorOfSafety;

        private TCheck WorstCheck<TCheck>(IEnumerable<StabilityCheck> checks, System.Func<StabilityCheck, TCheck> getCheck)
            where TCheck : class, IStabilityCheckItem =>
            !checks.Any() ? null :
            (from c in checks select getCheck(c)).MinBy(check => check.FactorOfSafety);
    }
}
