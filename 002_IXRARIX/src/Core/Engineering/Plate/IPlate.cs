using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Plate
{
	/// <summary>
	/// A 3- or 4-node plate as results and design see it.
	/// </summary>
	public interface IPlate
	{
		string Name { get; }

		int NodeCount { get; }

		IPoint3D Centroid { get; }
	}
}
