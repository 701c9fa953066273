namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// Base of the summaries of extreme results over members.
	/// </summary>
	public abstract class ResultSummary
	{
	}
}
