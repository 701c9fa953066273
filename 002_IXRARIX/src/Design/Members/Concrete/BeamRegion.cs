namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The thirds of a beam's length. Stored in files by value.
	/// </summary>
	public enum BeamRegion
	{
		Left,
		Center,
		Right
	}
}
