namespace IXRARIX.VisualFoundation.Data.Design
{
	/// <summary>
	/// Unit width used for slab results
	/// </summary>
	public enum SlabUnitWidth
	{
		/// <summary>
		/// Per foot
		/// </summary>
		PerFoot,

		/// <summary>
		/// Per meter
		/// </summary>
		PerMeter
	}
}
