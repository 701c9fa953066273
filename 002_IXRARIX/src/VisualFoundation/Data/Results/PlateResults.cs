using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Results
{
    /// <summary>
    /// Queries of one plate's results: the values at its corners (node order), at a result
    /// location, and their ranges.
    /// </summary>
    public static class PlateResults
    {
        public static IReadOnlyList<double> Displacements(this PlateResult result, PlateDisplacement type)
            => Corners(result).Select(l => l[type]).ToList();

        public static IReadOnlyList<double> Forces(this PlateResult result, PlateGlobalForce type)
            => Corners(result).Select(l => l[type]).ToList();

        public static IReadOnlyList<double> BearingPressures(this PlateResult result)
            => Corners(result).Select(l => l.BearingPressure).ToList();

        public static double BearingPressure(this PlateResult result, PlanarLocation location)
            => result[location].BearingPressure;

        public static double Displacement(this PlateResult result, PlateDisplacement type, PlanarLocation location)
            => result[location][type];

        /// <summary>
        /// The range over the corners, named after the plate.
        /// </summary>
        public static ResultRange GetRange(this PlateResult result, PlateDisplacement type)
            => Range(result.Displacements(type), ETUnit.LENGTH_SMALL_UNIT, result.PlateName);

        public static ResultRange BearingPressureRange(this PlateResult result)
            => Range(result.BearingPressures(), ETUnit.PRESSURE_UNIT, result.PlateName);

        /// <summary>
        /// The results at the corner standing at the plan point, or null when no corner does.
        /// </summary>
        public static IPlateResultLocation AtExactLocation(this PlateResult result, double x, double y)
        {
            var plate = result.ModelObject;
            for (int i = 0; i < plate.NodeCount; i++)
            {
                var node = plate.ReferencedNode(i);
                if (DoubleUtility.Equals(node.X, x) && DoubleUtility.Equals(node.Y, y))
                {
                    return result.Result(i);
                }
            }
            return null;
        }

        private static IEnumerable<IPlateResultLocation> Corners(PlateResult result)
            => Enumerable.Range(0, result.ModelObject.NodeCount).Select(result.Result);

        private static ResultRange Range(IReadOnlyList<double> values, ETUnit unit, string name)
            => new ResultRange(values.Max(), values.Min(), unit, name);
    }
}
