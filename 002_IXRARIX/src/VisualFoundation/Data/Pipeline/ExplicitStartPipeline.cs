/*
 * Wraps a DoublePipeline so that no stage runs until ExplicitStart is called. Every kind of change
 * is reported as a whole-level change, and the usual start requests do nothing.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
	class ExplicitStartPipeline : IEngineeringPipeline
    {
		readonly DoublePipeline mPipeline;

		public ExplicitStartPipeline(Project proj) 
		{ 
			mPipeline = new DoublePipeline(proj);
		}

        public IEventTaskProgress Progress { get { return mPipeline.Progress; } }

		#region Bookkeeping
        public void AssumeAnalysisDone()
		{
			mPipeline.AssumeAnalysisDone();
		}

        public void AssumeDesignDone()
		{
			mPipeline.AssumeDesignDone();
		}

		public void OnAllLevelChange()
		{
			mPipeline.OnAllLevelChange();
		}

		/// <summary>
		/// Design, load and model changes are all forwarded as one all-level change.
		/// </summary>
		public void OnDesignLevelChange() { OnAllLevelChange(); }
		public void OnLoadLevelChange() { OnAllLevelChange(); }
		public void OnModelChange() { OnAllLevelChange(); }
		public void RestartValidationChecks() { }
		/// <summary>
		/// Start requests are ignored. Only ExplicitStart begins a run.
		/// </summary>
		public void StartAtModel() { }
		public void StartAtLoads() { }
		public void StartAtDesign() { }
		#endregion

		public void ExplicitStart()
		{
			// Starts from the model stage, the first stage.
			mPipeline.StartAtModel();
		}
    }
}
