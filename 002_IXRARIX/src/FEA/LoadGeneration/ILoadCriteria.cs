namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// The project settings that load generation reads.
	/// </summary>
	public interface ILoadCriteria
	{
		/// <summary>
		/// Points closer than this are one point.
		/// </summary>
		double NodalTolerance { get; }
	}
}
