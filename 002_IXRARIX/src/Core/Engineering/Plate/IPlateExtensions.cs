using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Engineering.Plate
{
	public static class IPlateExtensions
	{
		/// <summary>
		/// The zero-based index of a corner location's node.
		/// </summary>
		public static int NodeIndex(this PlanarLocation location)
		{
			if (location == PlanarLocation.Centroid)
			{
				throw new IXRARIXException("The centroid of a plate is not one of its nodes.");
			}
			return (int)location;
		}

		/// <summary>
		/// The location of the plate's corner with the given zero-based node index.
		/// </summary>
		public static PlanarLocation Location(int nodeIndex)
		{
			if (nodeIndex < 0 || nodeIndex > 3)
			{
				throw new IXRARIXException("A plate has at most four nodes.");
			}
			return (PlanarLocation)nodeIndex;
		}
	}
}
