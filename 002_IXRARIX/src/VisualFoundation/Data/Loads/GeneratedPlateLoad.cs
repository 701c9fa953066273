using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.FEA.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// One meshed plate's share of an area load.
    /// </summary>
    public class GeneratedPlateLoad : IResultant
    {
        public GeneratedPlateLoad(Plate plate, GeneratedLoad core)
        {
            Plate = plate;
            Core = core;
        }

        public Plate Plate { get; set; }

        public GeneratedLoad Core { get; }

        /// <summary>
        /// Totals about the global origin.
        /// </summary>
        public double Resultant(GlobalDOF dof) => Core.Resultant(dof);

        /// <summary>
        /// Where the total vertical force acts (the plate centroid when the forces sum to zero).
        /// </summary>
        public IPoint3D LoadLocation()
        {
            var total = Core.CornerForces.Sum();
            if (DoubleUtility.IsZero(total))
                return Plate.Centroid;
            var x = Core.Corners.Zip(Core.CornerForces, (p, f) => p.X * f).Sum() / total;
            var y = Core.Corners.Zip(Core.CornerForces, (p, f) => p.Y * f).Sum() / total;
            return new Point3D(x, y, 0);
        }

        /// <summary>
        /// The moments are about the load location, where the corner forces leave none.
        /// </summary>
        double IResultant.Resultant(GlobalDOF dof)
        {
            if (dof != GlobalDOF.RX && dof != GlobalDOF.RY)
                return Core.Resultant(dof);
            var at = LoadLocation();
            var fz = Core.Resultant(GlobalDOF.DZ);
            return dof == GlobalDOF.RX ? Core.Resultant(dof) - at.Y * fz : Core.Resultant(dof) + at.X * fz;
        }

        /// <summary>
        /// The forces at the plate corners inside the boundary.
        /// </summary>
        public double ResultantOverBoundary(IPolygon3D boundary)
            => Core.Corners.Zip(Core.CornerForces, (p, f) => boundary.IsPointContained(p) ? f : 0.0).Sum();

        public BaseData DataElement => Plate;
    }
}
