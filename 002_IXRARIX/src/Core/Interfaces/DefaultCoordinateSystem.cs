namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// The coordinates in which locations are shown and entered: Cartesian, cylindrical about one
	/// global axis, or spherical.
	/// </summary>
	public enum DefaultCoordinateSystem
	{
		Cartesian,
		PolarX,
		PolarY,
		PolarZ,
		Spherical
	}
}
