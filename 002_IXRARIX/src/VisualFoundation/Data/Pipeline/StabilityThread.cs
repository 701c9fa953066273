/*
 * Runs the stability calculation as a single pipeline stage on a copied input, with cancellation
 * checked during the run and again after it. Unlike the analysis stage, nothing is rebound to live
 * objects afterwards. Faults become a StabilitySummary that carries the error.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Threading;
using System.Windows.Threading;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class StabilityThread : BaseThread<StabilityInput, StabilitySummary>
    {
        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        static readonly StabilityThread mInstance = new StabilityThread();

        public static StabilityThread Instance
        {
            get { return mInstance; }
        }

        StabilityThread() { }

        protected override StabilitySummary Work(StabilityInput copy, EventTaskProgress progress, CancellationToken token)
        {
            Debugging.AssertObject(copy, "copy sent to DoStabilitygWork");
            // The callback lets the calculator poll for cancellation while it works.
            var result = StabilityCalculator.Run(copy, progress, () => token.ThrowIfCancellationRequested());
            // A cancellation that arrives after the calculation finishes discards the result by
            // throwing.
            token.ThrowIfCancellationRequested();
            return result;
        }

        protected override void FixReferences(StabilitySummary result, StabilityInput data) { }

        protected override StabilitySummary MakeFaultedTask(PipelineError error)
        {
            return new StabilitySummary(error);
        }
    }
}
