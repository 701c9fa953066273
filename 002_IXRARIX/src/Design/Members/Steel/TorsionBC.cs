namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The torsional restraint at a member end. Stored by value.
	/// </summary>
	public enum TorsionBC
	{
		Free,
		Pinned,
		Fixed
	}
}
