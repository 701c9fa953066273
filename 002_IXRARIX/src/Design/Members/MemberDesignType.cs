namespace IXRARIX.Design.Members
{
	/// <summary>
	/// The kind of member design a parameter group holds. Stored in files as Int16: append only.
	/// </summary>
	public enum MemberDesignType : short
	{
		ConcreteColumn,
		ConcreteBeam,
		Generic,
		ColdForm,
		Wood,
		Steel,
		Aluminum
	}
}
