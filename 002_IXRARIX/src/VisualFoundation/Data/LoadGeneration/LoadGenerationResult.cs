/*
 * Carries the outcome of load generation as a pipeline result: either an error in its task info
 * with no plate loads, or a snapshot of generated plate loads with default task info.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Loads;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VisualFoundation.Data.LoadGeneration;

internal class LoadGenerationResult : IPipelineResult
{
	private readonly TaskInfo taskInfo;

	private readonly IReadOnlyList<GeneratedPlateLoad> plateLoads;

	public TaskInfo TaskInfo => taskInfo;

	public IReadOnlyList<GeneratedPlateLoad> PlateLoads => plateLoads;

	public LoadGenerationResult(PipelineError error)
	{
		Debugging.AssertObject(error, "error sent to LoadGenerationResult");
		taskInfo = new TaskInfo(error);
		// An error result still gets an empty list, so callers can read PlateLoads without a null
		// check.
		plateLoads = ImmutableList<GeneratedPlateLoad>.Empty;
	}

	public LoadGenerationResult(IEnumerable<GeneratedPlateLoad> plateLoads)
	{
		Debugging.AssertObject(plateLoads, "plateLoads sent to LoadGenerationResult");
		taskInfo = TaskInfo.Default;
		// The copy into an immutable list keeps later changes to the caller's collection out of
		// this result.
		this.plateLoads = ImmutableList.ToImmutableList(plateLoads);
	}

	private LoadGenerationResult(LoadGenerationResult other, PipelineLog log)
	{
		taskInfo = other.TaskInfo.WithLog(log);
		// The list is immutable, so sharing it is enough; only the task info gains the log.
		plateLoads = other.PlateLoads;
	}

	IPipelineResult IPipelineResult.WithLog(PipelineLog log)
	{
		return new LoadGenerationResult(this, log);
	}
}
