namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// KM of the buckling stiffness factor: 2300 for wood seasoned to 19% moisture or less when
	/// the sheathing is attached, 1200 otherwise (NDS 4.4.2). Stored by value.
	/// </summary>
	public enum WoodKM
	{
		Seasoned,
		Unseasoned
	}
}
