namespace IXRARIX.FEA
{
	/// <summary>
	/// FirstOrder solves equilibrium in the undeformed geometry.
	/// </summary>
	public enum StaticAnalysisMethod
	{
		FirstOrder
	}
}
