/*
 * Pipeline stage that runs design checks: Work builds a DesignController from the input, progress
 * and token and returns CheckAll's result, while faults become a DesignResult holding the
 * PipelineError.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

using IXRARIX.VisualFoundation.Data.Design;

using static IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class DesignThread :
        BaseThread<DesignInput, DesignResult>
    {
        public static DesignThread Instance { get; } = new DesignThread();

        private DesignThread() { }

        protected override DesignResult Work(
            DesignInput copy,  EventTaskProgress progress, 
            System.Threading.CancellationToken token)
        {
            AssertObject(copy, "copy sent to DesignThread.Work");

            DesignController controller = new DesignController(copy, progress, token);
            var result = controller.CheckAll();

            // Checked after CheckAll so a run cancelled late throws instead of returning its
            // result.
            token.ThrowIfCancellationRequested();
            return result;
        }

        /// <summary>
        /// Left empty: design results get no reference remapping.
        /// </summary>
        protected override void FixReferences(DesignResult result, DesignInput data)
        {

        }

        protected override DesignResult MakeFaultedTask(PipelineError error)
        {
            return new DesignResult(error);
        }
    }
}
