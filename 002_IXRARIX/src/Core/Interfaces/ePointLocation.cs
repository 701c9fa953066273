namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// Where a point lies with respect to a region.
	/// </summary>
	public enum ePointLocation
	{
		Inside,
		OnBoundary,
		Outside
	}
}
