namespace IXRARIX.FEA
{
	/// <summary>
	/// Auto solves the load cases side by side when the machine has more than one processor.
	/// </summary>
	public enum PerformanceOption
	{
		Auto
	}
}
