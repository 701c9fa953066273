namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Base of the summaries of extreme results.
	/// </summary>
	public abstract class ResultSummary
	{
	}
}
