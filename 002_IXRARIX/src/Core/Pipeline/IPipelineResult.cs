namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// What a pipeline task hands back: its outcome, and a copy of itself carrying the task's log.
	/// </summary>
	public interface IPipelineResult
	{
		TaskInfo TaskInfo { get; }

		IPipelineResult WithLog(PipelineLog log);
	}
}
