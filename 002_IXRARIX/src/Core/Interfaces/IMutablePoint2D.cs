namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// A plan point whose X and Y can be edited; edits are tried on a Clone first.
	/// </summary>
	public interface IMutablePoint2D : IPoint3D
	{
		new double X { get; set; }
		new double Y { get; set; }
		IMutablePoint2D Clone();
	}
}
