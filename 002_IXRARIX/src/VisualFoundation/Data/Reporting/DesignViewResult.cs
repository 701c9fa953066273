namespace IXRARIX.VisualFoundation.Data.Reporting
{
	/// <summary>
	/// Indicates which column of data from the design results grid should form the overlay result
	/// </summary>
	public enum DesignViewResult
	{
		/// <summary>
		/// Use the required result columns
		/// </summary>
		SteelRequired,

		/// <summary>
		/// Use the suggested result columns
		/// </summary>
		SteelSuggested,

		/// <summary>
		/// Use the shear ratio (applies to members only)
		/// </summary>
		ShearFactor,

		/// <summary>
		/// Use the bearing unity (applies to plates only)
		/// </summary>
		BearingUnity,
	}
}
