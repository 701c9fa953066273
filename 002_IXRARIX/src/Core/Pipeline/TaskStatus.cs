/*
 * The states a task can report, including waiting for input, error and cancelled.
 */
namespace IXRARIX.Core.Pipeline
{
	public enum TaskStatus
	{
		NotStarted,
		Running,
		WaitingForInput,
		Error,
		Cancelled,
		Completed
	}
}
