namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The weight class of a composite slab's concrete. Stored by value.
	/// </summary>
	public enum ConcreteWeight
	{
		Normal,
		Lightweight
	}
}
