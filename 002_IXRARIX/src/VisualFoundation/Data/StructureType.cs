namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// Describes the type of structure
	/// </summary>
	public enum StructureType
	{
		/// <summary>
		/// Plane truss
		/// </summary>
		PlaneTruss,

		/// <summary>
		/// Plane frame
		/// </summary>
		PlaneFrame,

		/// <summary>
		/// Space truss
		/// </summary>
		SpaceTruss,

		/// <summary>
		/// Space frame
		/// </summary>
		SpaceFrame
	}
}
