namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// Where a point lies against an area's outline.
	/// </summary>
	public enum HitDetails
	{
		Outside,
		Inside,
		OnBoundary
	}
}
