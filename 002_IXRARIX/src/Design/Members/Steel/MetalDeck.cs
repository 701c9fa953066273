namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// Whether a composite slab sits on metal deck and how its ribs run to the beam. Stored by
	/// value.
	/// </summary>
	public enum MetalDeck
	{
		None,
		Parallel,
		Perpendicular
	}
}
