/*
 * Groups structure objects that share one punching shear boundary and derives labels and geometry
 * from them. The constructor keeps the object list, the boundary points and an optional reinforced
 * outer polygon. Every read-only member is computed on each access from these three fields. Piles,
 * Piers and Walls filter the objects by runtime type, and Name uses them to build a label.
 * PunchingFullPerimeter and Centroid build a polygon from the boundary points and fall back to 0
 * or the origin when it cannot be formed.
 */
namespace IXRARIX.VisualFoundation.Data.Design
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Geometry;
    using Core.Interfaces;
    using Structure;

    public class PunchingShearGroup
    {
        private IEnumerable<StructureObject> mObjects;
        private IEnumerable<IPoint3D> mBoundary;
        /// <summary>
        /// May be null, as the two-argument constructor passes null, and ReinforcedBoundary then
        /// returns null.
        /// </summary>
        private IPolygon3D mOuterBoundary;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PunchingShearGroup(IReadOnlyList<StructureObject> objects, IEnumerable<IPoint3D> boundary, IPolygon3D outBoundary)
        {
            // Only objects and boundary are asserted, so outBoundary may be null.
            Core.Utility.Debugging.AssertObject(objects, "bad objects in punching shear group");
            Core.Utility.Debugging.AssertObject(boundary, "bad boundary in punching shear group");
            // The references are stored as given, so later changes to the caller's collections
            // show through Objects, Boundary and every derived value.
            this.mObjects = objects;
            this.mBoundary = boundary;
            this.mOuterBoundary = outBoundary;
        }

        /// <summary>
        /// A group without a reinforced outer boundary.
        /// </summary>
        public PunchingShearGroup(IReadOnlyList<StructureObject> objects, IEnumerable<IPoint3D> boundary)
            : this(objects, boundary, null)
        {
        }

        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // return default name of first object if there is only one object
                if (this.mObjects.Count() == 1) return this.mObjects.ElementAt(0).Name;

                // otherwise give more detailed information
                var pileCount = this.Piles.Count();
                var pierCount = this.Piers.Count();
                var wallCount = this.Walls.Count();
                var totalCount = pileCount + pierCount + wallCount;
                // Only Pile, Pier and Member objects are counted, so a group holding only other
                // object types is labelled "Empty group".
                if (totalCount == 0) return "Empty group";

                // The label's position is the centroid of the boundary polygon, printed through
                // PrintXY.
                var polygon = new Polygon3D(this.Boundary);

                if (pileCount == totalCount) return "Pile Group @ " + polygon.Centroid.PrintXY(-1, false);
                if (pierCount == totalCount) return "Pier Group @ " + polygon.Centroid.PrintXY(-1, false);
                if (wallCount == totalCount) return "Wall Group @ " + polygon.Centroid.PrintXY(-1, false);
                // For example, two piles and one pier give pileCount 2, pierCount 1 and totalCount
                // 3; no single count equals 3, so the label is "Mixed Group @ …".
                return "Mixed Group @ " + polygon.Centroid.PrintXY(-1, false);
            }
        }

        public IEnumerable<Pile> Piles
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Each call builds a new list in mObjects order. Name calls all three filters, so
                // it walks the objects three times.
                var ret = new List<Pile>();
                foreach (var obj in this.mObjects)
                    if (obj is Pile) ret.Add((Pile)obj);
                return ret;
            }
        }

        public IEnumerable<Pier> Piers
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                var ret = new List<Pier>();
                foreach (var obj in this.mObjects)
                    if (obj is Pier) ret.Add((Pier)obj);
                return ret;
            }
        }

        public IEnumerable<Member> Walls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                var ret = new List<Member>();
                foreach (var obj in this.mObjects)
                    if (obj is Member) ret.Add((Member)obj);
                return ret;
            }
        }

        public IEnumerable<IPoint3D> Boundary
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.mBoundary;
            }
        }

        public IPolygon3D ReinforcedBoundary
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.mOuterBoundary;
            }
        }

        public IEnumerable<StructureObject> Objects
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.mObjects;
            }
        }

        public double PunchingFullPerimeter
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Fewer than three points cannot form a polygon, so a two-point boundary gives 0.
                // A polygon that is not well defined also gives 0.
                if (this.mBoundary != null && this.mBoundary.Count() > 2)
                {
                    IPolygon3D polygon = new Polygon3D(this.mBoundary);
                    if (polygon.IsWellDefined) return polygon.Perimeter;
                }
                return 0;
            }
        }

        public IPoint3D Centroid
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (this.mBoundary != null && this.mBoundary.Count() > 2)
                {
                    IPolygon3D polygon = new Polygon3D(this.mBoundary);
                    if (polygon.IsWellDefined) return polygon.Centroid;
                }
                // With this fallback, callers cannot tell a missing centroid apart from a real
                // centroid at the origin.
                return new Point3D(0, 0);
            }
        }
    }
}
