namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The span type of a wood bending member (NDS Table 3.3.3). Stored by value.
	/// </summary>
	public enum WoodBeamType
	{
		SimpleSpan,
		Continuous,
		Cantilever
	}
}
