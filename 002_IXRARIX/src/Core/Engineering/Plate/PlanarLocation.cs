namespace IXRARIX.Core.Engineering.Plate
{
	/// <summary>
	/// Where on a plate a result is given: at one of its corner nodes, in node order, or at its
	/// centroid. Stored in files as a short, so the values must not change.
	/// </summary>
	public enum PlanarLocation : short
	{
		Node1 = 0,
		Node2 = 1,
		Node3 = 2,
		Node4 = 3,
		Centroid = 4
	}
}
