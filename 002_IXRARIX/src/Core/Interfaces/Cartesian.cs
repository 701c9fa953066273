namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// The global axes; the values index X, Y, Z (0, 1, 2).
	/// </summary>
	public enum Cartesian
	{
		X,
		Y,
		Z
	}
}
