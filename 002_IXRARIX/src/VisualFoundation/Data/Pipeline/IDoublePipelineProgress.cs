using IXRARIX.Core.Utility;
using System;

namespace IXRARIX.VisualFoundation.Data.Pipeline
{
	/// <summary>
	/// Some tasks require a double progress for analysis
	/// </summary>
	public interface IDoublePipelineProgress
	{
		/// <summary>
		/// Get the current Analysis level 1-100
		/// </summary>
		double AnalysisLevel { get; }

		/// <summary>
		/// Get the current analysis status message
		/// </summary>
		String AnalysisStatus { get; }

		/// <summary>
		/// The event that notifies progress and status information is available (useful for VP threading)
		/// </summary>
		EventTaskProgress AnalysisProgress { get; }
	}
}
