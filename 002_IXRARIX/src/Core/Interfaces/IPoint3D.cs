namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// A location in model space (inches). Plan objects report Z as 0.
	/// </summary>
	public interface IPoint3D
	{
		double X { get; }
		double Y { get; }
		double Z { get; }
	}
}
