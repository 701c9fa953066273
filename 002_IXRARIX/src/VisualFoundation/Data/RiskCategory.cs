namespace IXRARIX.VisualFoundation.Data
{
	/// <summary>
	/// Risk category of the structure
	/// </summary>
	public enum RiskCategory
	{
		/// <summary>
		/// Category I
		/// </summary>
		I,

		/// <summary>
		/// Category II
		/// </summary>
		II,

		/// <summary>
		/// Category III
		/// </summary>
		III,

		/// <summary>
		/// Category IV
		/// </summary>
		IV
	}
}
