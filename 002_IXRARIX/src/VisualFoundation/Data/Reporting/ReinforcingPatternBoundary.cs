namespace IXRARIX.VisualFoundation.Data.Reporting
{
	/// <summary>
	/// Indicates how the boundaries of reinforcing patterns are found
	/// </summary>
	public enum ReinforcingPatternBoundary
	{
		/// <summary>
		/// By slab
		/// </summary>
		BySlab,

		/// <summary>
		/// By column lines
		/// </summary>
		ByColumnLines,

		/// <summary>
		/// By plates
		/// </summary>
		ByPlates
	}
}
