namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// Where the pre-composite demands of a composite beam come from. Stored by value.
	/// </summary>
	public enum CompositeConstructionType
	{
		Shored,
		UnshoredApproximate,
		UnshoredDefinedLoads
	}
}
