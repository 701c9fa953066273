namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// Describes the density of the mesh
	/// </summary>
	public enum MeshDensityType
	{
		/// <summary>
		/// Coarse mesh
		/// </summary>
		Coarse,

		/// <summary>
		/// Normal mesh
		/// </summary>
		Normal,

		/// <summary>
		/// Fine mesh
		/// </summary>
		Fine,

		/// <summary>
		/// Mesh density given by the user
		/// </summary>
		UserDefined
	}
}
