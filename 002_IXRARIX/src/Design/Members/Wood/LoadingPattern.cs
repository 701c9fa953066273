namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// How a wood bending member is loaded (NDS Table 3.3.3). Stored by value.
	/// </summary>
	public enum LoadingPattern
	{
		Uniform,
		ConcentratedAtCenter,
		EqualLoadsAtThirdPoints,
		AnyLoad
	}
}
