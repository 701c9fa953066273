namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// The way an area load's pressure acts.
	/// </summary>
	public enum AreaLoadDirection
	{
		/// <summary>
		/// Along the normal of the load's outline, by the right-hand rule of its corner order.
		/// </summary>
		PERPENDICULAR_TO_PLANE
	}
}
