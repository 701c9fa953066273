namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// An axis-aligned box given by its smallest and largest corners.
	/// </summary>
	public interface IBox3D
	{
		IPoint3D MinimumPoint { get; }
		IPoint3D MaximumPoint { get; }
	}
}
