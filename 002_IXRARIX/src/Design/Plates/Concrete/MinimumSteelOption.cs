namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// How the minimum slab steel is found. Stored in files as Int16.
	/// </summary>
	public enum MinimumSteelOption : short
	{
		None,
		/// <summary>The code's shrinkage and temperature ratio.</summary>
		SlabST,
		UserSpecifiedRatio,
		/// <summary>The code's horizontal wall ratio; kept for older files.</summary>
		Wall
	}
}
