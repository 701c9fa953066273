namespace IXRARIX.Data.Load
{
	/// <summary>
	/// The level of a result case: service (allowable stress) loads or factored strength loads.
	/// </summary>
	public enum LoadCaseType
	{
		Service,
		Strength,
	}
}
