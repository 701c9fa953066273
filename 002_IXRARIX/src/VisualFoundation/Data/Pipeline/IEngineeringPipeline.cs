using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
	/// <summary>
	/// I just want to declare an internal interface.
	/// </summary>
	internal interface IEngineeringPipeline
	{
		/// <summary>
		/// We should run all levels now.
		/// </summary>
		void OnAllLevelChange();

		/// <summary>
		/// minLevel returns Model and we should start or continue model operations now.
		/// </summary>
		void OnModelChange();

		/// <summary>
		/// minLevel returns Loads and we should start or continue load operations now.
		/// </summary>
		void OnLoadLevelChange();

		/// <summary>
		/// minLevel returns Design and we should start or continue design operations now.
		/// </summary>
		void OnDesignLevelChange();

		/// <summary>
		/// Project has been opened, no model level activity so far, but model level results have been converted.
		/// </summary>
		void StartAtModel();

		/// <summary>
		/// ERC file (with one or more results cases) loaded, start model generation excluding loads, but on to analysis.
		/// </summary>
		void StartAtLoads();

		/// <summary>s
		/// LRC file loaded, start model generation including loads, proceed to analysis.
		/// </summary>
		void StartAtDesign();

		/// <summary>
		/// Report that  a model was loaded that already is analyzed
		/// </summary>
		void AssumeAnalysisDone();

		/// <summary>
		/// Report that  a model was loaded that already has a design
		/// </summary>
		void AssumeDesignDone();

		/// <summary>
		/// The task's progress - will never be null and remain the same object over the lifetime of the project
		/// </summary>
		IEventTaskProgress Progress { get; }
	}
}
