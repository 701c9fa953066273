namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Which limit the spacing of slab bars is held to.
	/// </summary>
	public enum SpacingCheckOption
	{
		/// <summary>The primary flexural reinforcement limit of one-way slabs.</summary>
		ONEWAYSLAB
	}
}
