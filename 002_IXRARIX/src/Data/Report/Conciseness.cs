namespace IXRARIX.Data.Report
{
	/// <summary>
	/// This conciseness relates to a data table—it determines how much detail is provided to the user
	/// about objects in the model.
	/// </summary>
	public enum Conciseness
	{
		/// <summary>
		/// Coordinates and names suffice.
		/// </summary>
		Summary,

		/// <summary>
		/// More detail than just coordinates and names, but not as much detail as the "Verbose" level.
		/// </summary>
		Typical,

		/// <summary>
		/// All available details, spread across multiple tables if necessary to avoid lost data due to
		/// insufficient space.
		/// </summary>
		Verbose
	}
}
