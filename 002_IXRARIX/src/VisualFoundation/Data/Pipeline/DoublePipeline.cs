using System;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
	/// <summary>
	/// Runs the engineering steps in order (meshing, member meshing, area-load generation,
	/// stability, analysis, design) on copies of the project, each step on a worker thread, and
	/// hands every result back to the project on the thread that started the run. A change at a
	/// level stops the run if it is at or past that level and makes that level and the ones after
	/// it due again; a start runs from the first step that is due. With a synchronization context
	/// (the UI) the run goes on in the background; without one each step is waited for, so a
	/// start returns when the run is over.
	/// </summary>
	internal class DoublePipeline : IEngineeringPipeline
	{
		private enum Step { Meshing, MemberMeshing, LoadGeneration, Stability, Analysis, Design, Done }

		private readonly Project mProject;
		private readonly PipelineProgress mProgress;
		private Step mFirstDue;
		private Step mRunning;
		private CancellationTokenSource mCancel;

		public DoublePipeline(Project project)
		{
			mProject = project;
			mProgress = new PipelineProgress();
			mFirstDue = Step.Meshing;
			mRunning = Step.Done;
		}

		public IEventTaskProgress Progress => mProgress;

		#region Bookkeeping

		public void OnAllLevelChange() => Invalidate(Step.Meshing);

		public void OnModelChange() => Invalidate(Step.Meshing);

		public void OnLoadLevelChange() => Invalidate(Step.LoadGeneration);

		public void OnDesignLevelChange() => Invalidate(Step.Design);

		public void AssumeAnalysisDone() => MarkDone(Step.Design);

		public void AssumeDesignDone() => MarkDone(Step.Done);

		public void StartAtModel() => Start(Step.Meshing);

		public void StartAtLoads() => Start(Step.LoadGeneration);

		public void StartAtDesign() => Start(Step.Design);

		private void Invalidate(Step level)
		{
			if (mRunning != Step.Done && mRunning >= level)
				Stop();
			if (level < mFirstDue)
				mFirstDue = level;
		}

		private void MarkDone(Step firstDue)
		{
			Stop();
			mFirstDue = firstDue;
		}

		private void Stop()
		{
			mCancel?.Cancel();
			mCancel = null;
			mRunning = Step.Done;
		}

		#endregion

		private void Start(Step level)
		{
			Invalidate(level);
			if (mRunning != Step.Done)
				return;
			mCancel = new CancellationTokenSource();
			var run = Run(mCancel);
			if (run.IsFaulted)
				run.GetAwaiter().GetResult();
		}

		private async Task Run(CancellationTokenSource cancel)
		{
			var token = cancel.Token;
			var background = SynchronizationContext.Current != null;
			while (mFirstDue != Step.Done && !token.IsCancellationRequested)
			{
				var step = mFirstDue;
				mRunning = step;
				mProgress.Running = step;
				bool ok;
				switch (step)
				{
					case Step.Meshing:
						ok = await Do(MeshingThread.Instance, mProject.GetMeshingInput, mProject.MeshingDone, mProgress, background, token);
						break;
					case Step.MemberMeshing:
						ok = await Do(MemberMeshingThread.Instance, mProject.GetMemberMeshingInput, mProject.MemberMeshingDone, mProgress, background, token);
						break;
					case Step.LoadGeneration:
						ok = await Do(LoadGenerationThread.Instance, mProject.GetLoadGenerationInput, mProject.LoadGenerationDone, mProgress, background, token);
						break;
					case Step.Stability:
						// A failed stability check is reported but does not hold back the analysis.
						await Do(StabilityThread.Instance, mProject.GetStabilityInput, mProject.StabilityDone, mProgress, background, token);
						ok = true;
						break;
					case Step.Analysis:
						ok = await Do(AnalysisThread.Instance, mProject.GetAnalysisInput, mProject.AnalysisDone, mProgress.AnalysisProgress, background, token);
						break;
					default:
						ok = await Do(DesignThread.Instance, mProject.GetDesignInput, mProject.DesignDone, mProgress, background, token);
						break;
				}
				if (token.IsCancellationRequested)
					return;
				mFirstDue = step + 1;
				if (!ok)
					break;
			}
			if (!token.IsCancellationRequested)
			{
				mProgress.Running = mFirstDue;
				mRunning = Step.Done;
				mCancel = null;
			}
		}

		/// <summary>
		/// Runs one step on a copy of its input and gives the result, tied to the live data, to
		/// the project. False when the step was stopped or failed.
		/// </summary>
		private static async Task<bool> Do<TInput, TResult>(BaseThread<TInput, TResult> thread, Func<bool, TInput> input,
			Action<TResult> done, EventTaskProgress progress, bool background, CancellationToken token)
			where TResult : class, IPipelineResult
		{
			TResult result;
			try
			{
				var work = thread.Start(input(true), progress, token);
				result = background ? await work : work.GetAwaiter().GetResult();
			}
			catch (OperationCanceledException)
			{
				return false;
			}
			if (token.IsCancellationRequested)
				return false;
			done(thread.Finish(result, input(false)));
			return result?.TaskInfo.Error == null;
		}

		/// <summary>
		/// The pipeline's progress, with the analysis step's own progress beside it. The level
		/// counts the steps done (one bar each in the status window) plus the fraction of the
		/// running step: 6 when all are done.
		/// </summary>
		private class PipelineProgress : EventTaskProgress, IDoublePipelineProgress
		{
			public EventTaskProgress AnalysisProgress { get; } = new EventTaskProgress();

			public Step Running { get; set; }

			public double AnalysisLevel => (int)Running + (Running == Step.Done ? 0 : (Running == Step.Analysis ? AnalysisProgress : this).ProgressFraction);

			public string AnalysisStatus => AnalysisProgress.ProgressMessage;
		}
	}
}
