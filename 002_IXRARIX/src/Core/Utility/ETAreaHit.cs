namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Where a point falls on an area with holes.
	/// </summary>
	public enum ETAreaHit
	{
		NO_HIT,
		AREA_HIT,
		HOLE_HIT
	}
}
