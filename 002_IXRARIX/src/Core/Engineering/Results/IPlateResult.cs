/*
 * Plate results, looked up by a corner node or the centroid.
 */
using IXRARIX.Core.Engineering.Plate;

namespace IXRARIX.Core.Engineering.Results
{
	public interface IPlateResult
	{
		IPlate Plate { get; }

		IPlateResultLocation this[PlanarLocation location] { get; }
	}
}
