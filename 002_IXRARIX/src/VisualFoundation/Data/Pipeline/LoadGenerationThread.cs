/*
 * Pipeline stage that generates area loads. Work runs an AreaLoadController with the stage's
 * progress and token. FixReferences, on the main thread, then points each generated plate load at
 * the matching Plate in the input. Faults become a LoadGenerationResult holding the PipelineError.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Structure;

using System;
using System.Linq;

using static IXRARIX.Core.Utility.Debugging;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class LoadGenerationThread :
        BaseThread< LoadGenerationInput, LoadGenerationResult >
    {                      
        public static LoadGenerationThread Instance { get; } = new LoadGenerationThread();

        private LoadGenerationThread() { }

        protected override LoadGenerationResult Work(
            LoadGenerationInput copy, Core.Utility.EventTaskProgress progress,  System.Threading.CancellationToken checkCancel)
        {
            AssertObject(copy, "copy sent to LoadGenerationResult.DoWork");
           
            AreaLoadController ctlr = new AreaLoadController();
            ctlr.SetProgress(progress);
            ctlr.SetCancel(checkCancel);

            LoadGenerationResult result = ctlr.Generate(copy);
            // Rechecked after Generate so cancellation arriving as the run ends throws rather than
            // returning a result.
            checkCancel.ThrowIfCancellationRequested();

            return result;
        }

        protected override void FixReferences(LoadGenerationResult result, LoadGenerationInput data)
        {
            AssertMainThread();
            // Skipped for a null result or one that carries an error.
            if (result != null && result.TaskInfo.Error == null)
            { 
                foreach (GeneratedPlateLoad load in result.PlateLoads)
                { 
                    // Single throws if no plate, or more than one, in data has that ID; each
                    // lookup scans the whole plate list.
                    load.Plate = data.Plates.Single(m => m.ID == load.Plate.ID);
                }
            }
        }

        protected override LoadGenerationResult MakeFaultedTask(PipelineError error)
        {
            return new LoadGenerationResult(error);
        }
    }
}
