namespace IXRARIX.Data.Load
{
	/// <summary>
	/// Which design checks a factored combination is used for. Stored in files by value.
	/// </summary>
	public enum CombinationType
	{
		Strength,
		Allowable,
		AllowableAndDeflections,
		Deflections,
		NoDesign,
	}
}
