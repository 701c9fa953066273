namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// Where a loaded area sits in the slab, as far as two-way shear is concerned.
	/// </summary>
	public enum PunchingLocation
	{
		Interior,
		Edge,
		Corner
	}
}
