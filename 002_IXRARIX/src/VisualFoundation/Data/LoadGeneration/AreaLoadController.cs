/*
 * Turns a set of area loads into plate loads by running one generator per area load in parallel
 * over one shared list of plates. Generate drives the flow: it resets progress, runs the workers,
 * and returns early with the first error any worker reports. Otherwise it maps each generated
 * plate load back to its Plate by ID, then logs warnings and a summary. SetProgress and SetCancel
 * take effect only if called before Generate.
 */
using IXRARIX.FEA.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VisualFoundation.Data.LoadGeneration
{
    internal class AreaLoadController
    {
        /// <summary>
        /// Null until SetCancel is called; while null, CheckCancel does nothing and the parallel
        /// loop runs without a token.
        /// </summary>
        private CancellationToken? mCheckCancel;  
        private Core.Utility.EventTaskProgress mProgress;

        /// <summary>
        /// Count of finished workers, added to from each partition's final callback under a lock
        /// and measured against mTotalLoads.
        /// </summary>
        int mLoadsFinished;
        int mTotalLoads;

        internal AreaLoadController() { }

        internal LoadGenerationResult Generate(LoadGenerationInput input)
        {                   
             // One generator per area load; every generator gets null as its second argument and
             // gets input.Criteria.
             var loadWorkers =  input.Loads.Select(a => new AreaLoadGenerator<AreaLoad, IDLine, IDPlate>(a, null, input.Criteria)).
                                             ToList();

            StartProgress(loadWorkers.Count);

            // Plates are wrapped once into an immutable list that all workers share.
            var safePlates = input.Plates.Select(p => new IDPlate(p, p.ID)).ToImmutableList();
            object locker = new object();
                      
            var options = new ParallelOptions();
            if (mCheckCancel.HasValue)
            { 
                options.CancellationToken = mCheckCancel.Value;
            }

            // Each partition starts a local count at 0 and adds 1 per worker it runs. The final
            // callback adds that count to progress under the lock, so 12 loads split 7 and 5
            // report 7 of 12, then 12 of 12.
            Parallel.ForEach(loadWorkers, options, () => 0, (worker, loop, subtotal) =>
                            {
                                CheckCancel();
                                if (worker.GenerateLoads(safePlates,
                                                         Enumerable.Empty<IDLine>(),
                                                         IXRARIX.FEA.LoadGeneration.Performance.Normal,
                                                         () => CheckCancel()) == false)
                                { 
                                    // A false return stops the loop from starting more workers;
                                    // workers already running finish.
                                    loop.Stop();
                                }
                                return subtotal + 1;
                            },
                            finalResult =>
                            {
                                lock (locker)
                                {
                                    IncrementProgress(finalResult);
                                }
                            });

            // Only the first error of the first failing worker, in load order, is returned, and no
            // plate loads are built.
            var badGenerator = loadWorkers.FirstOrDefault(w => w.Errors.Count() > 0);
            if (badGenerator != null)
            { 
                return new LoadGenerationResult(badGenerator.Errors[0]);
            }

            // Plate IDs must be unique or ToDictionary throws; a generated load whose PlateID is
            // missing throws in BuildFinalLoads.
            var plateLookup = input.Plates.ToDictionary(p => p.ID);

            var generated = loadWorkers.SelectMany(w => BuildFinalLoads(w, plateLookup)).ToList();

            LogWarnings(loadWorkers.SelectMany(g => g.Warnings));
            SummaryLogMessage(generated.Count);

            CloseProgress();
            return new LoadGenerationResult(generated);
        }

        private IEnumerable<GeneratedPlateLoad> BuildFinalLoads(AreaLoadGenerator<AreaLoad, IDLine, IDPlate> generator,  Dictionary<int, Plate> plateLookup)
        {
            var generated = generator.PlateLoads;

            return generated.Select(l => new  GeneratedPlateLoad(plateLookup[l.PlateID], l)).ToList(); 
        }

        internal void SetProgress(Core.Utility.EventTaskProgress progress)
        {
            mProgress = progress;
        }

        internal void SetCancel(CancellationToken cancel)
        {
            mCheckCancel = cancel;
        }

        private void StartProgress(int totalToGenerate)
        {
            mLoadsFinished = 0;
            mTotalLoads = totalToGenerate;
            if (mProgress != null)
            {
                string displayStr = "Calculating Area Loads";
                mProgress.StartNew(displayStr);
                mProgress.ReportProgress(displayStr, 0);
            }
        }

        private void CloseProgress()
        {
            if (mProgress != null)
            {
                mProgress.Reset();
            }
        }

        private void IncrementProgress(int done)
        {
            mLoadsFinished += done;
            if (mProgress != null && mTotalLoads > 0)
            {
                // Fraction from 0 to 1, e.g. 3 of 12 gives 0.25; the mTotalLoads check avoids
                // dividing by zero when there are no loads.
                double percent = (double)mLoadsFinished / (double)mTotalLoads;
                string message = string.Format("Calculating Area Loads: {0} of {1}", mLoadsFinished, mTotalLoads);
                mProgress.ReportProgress(message, percent);
            }
        }

        private void LogWarnings(IEnumerable<string> warnings)
        {
            if (mProgress != null)
            { 
                foreach (string w in warnings)
                { 
                    mProgress.LogMessage = w;
                }
            }
        }

        private void SummaryLogMessage(int gPlateLoads)
        {
            if (mProgress != null)
            {
                // mTotalLoads counts area loads, while gPlateLoads counts the plate loads built
                // from them.
                mProgress.LogMessage = string.Format("Finished generating {0} area loads", mTotalLoads);
                mProgress.LogMessage = string.Format("Generated {0} plate loads", gPlateLoads);
            }
        }
   
        private void CheckCancel()
        {
            // Throws OperationCanceledException once the token is cancelled; it is also handed to
            // each worker as its cancel callback.
            mCheckCancel?.ThrowIfCancellationRequested();
        }
    }
}
