/*
 * Runs the finite element analysis as a single pipeline stage on a worker, using a copy of the
 * model and loads. After the run, it rebinds every result to the live project's objects on the
 * main thread. Plate, member, pile and pier results are matched by ID. Each result case's parent
 * combination is matched by name. Faults become an AnalysisResult that carries the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
    internal class AnalysisThread : BaseThread<AnalysisInput, AnalysisResult>
    {
        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        static readonly AnalysisThread mInstance = new AnalysisThread();

        public static AnalysisThread Instance
        {
            get { return mInstance; }
        }

        AnalysisThread() { }

        protected override AnalysisResult Work(AnalysisInput copy, EventTaskProgress progress, CancellationToken token)
        {
			Debugging.AssertObject(copy, "copy sent to AnalysisThread.DoWork");
			// The callback lets the controller poll for cancellation during the run.
			var controller = new FEAController(copy.Model, copy.LoadManager, copy.Criteria, progress, () => token.ThrowIfCancellationRequested());
            var result = controller.RunAnalysis();
            // A cancellation that arrives after the run finishes still throws, so the finished
            // result is discarded.
            token.ThrowIfCancellationRequested();
			return result;
        }

        protected override void FixReferences(AnalysisResult result, AnalysisInput data)
        {
            // Runs on the main thread because it writes references to live model objects.
            AssertMainThread();

			// Failed or missing results are left untouched.
			if (result != null && result.TaskInfo.Error == null)
            {
                var cases = result.Results;
                var model = data.Model;

                SetModelObjects(cases, c => c.PlateResults, model.Plates);
                SetModelObjects(cases, c => c.MemberResults, model.GradeBeams);
                SetModelObjects(cases, c => c.PileResults, model.Piles);
                SetModelObjects(cases, c => c.PierResults, model.Piers);

				foreach(ResultCase rc in result.Results)
				{
					// If no factored combination has the same name, the parent becomes null.
					var fc = data.LoadManager.FactoredCombinations.FirstOrDefault(c => c.Name == rc.Parent.Name);
					rc.Parent = fc;
                }
            }
        }

        private void SetModelObjects<ModelType>(IEnumerable<ResultCase> cases, Func<ResultCase, IEnumerable<Result<ModelType>>> selector, IEnumerable<ModelType> modelObjects)
          where ModelType : StructureObject
        {
            // Gathers the results of every case into one list before rebinding.
            List<Result<ModelType>> results = cases.SelectMany(selector).ToList();
            SetModelObjects<ModelType>(results, modelObjects);
        }

        private void SetModelObjects<ModelType>(IEnumerable<Result<ModelType>> results, IEnumerable<ModelType> modelObjects) where ModelType : StructureObject
        {
            // ToDictionary throws if two model objects share an ID. The lookup below throws if a
            // result's ID is not in the model.
            var objectByID = modelObjects.ToDictionary(o => o.ID);
            // Each iteration writes only its own result's field, so the loop runs in parallel.
            Parallel.ForEach(results, result => { result.ModelObject = objectByID[result.ModelObject.ID]; });
        }

        protected override AnalysisResult MakeFaultedTask(PipelineError error)
        {
            return new AnalysisResult(error);
        }
    }
}
