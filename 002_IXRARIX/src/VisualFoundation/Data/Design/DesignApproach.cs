namespace IXRARIX.VisualFoundation.Data.Design
{
	/// <summary>
	/// Describes how the design is found
	/// </summary>
	public enum DesignApproach
	{
		/// <summary>
		/// The design is optimized
		/// </summary>
		Optimize,

		/// <summary>
		/// The design is specified
		/// </summary>
		Specify
	}
}
