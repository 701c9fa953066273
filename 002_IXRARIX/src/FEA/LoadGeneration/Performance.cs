namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// How finely load generation integrates where a load's magnitude changes inside a plate
	/// (at a hole of the load or an edge of its geometry).
	/// </summary>
	public enum Performance
	{
		/// <summary>
		/// Such pieces are quartered up to four times.
		/// </summary>
		Normal
	}
}
