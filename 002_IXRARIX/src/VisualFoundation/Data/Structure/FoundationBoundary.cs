/*
 * Derives the foundation's plan outline and meshable regions from the project's slab areas and
 * answers point queries against them. UpdateBoundary must run first. It stores the areas and flags
 * overlaps, then asks AreaBinder to merge the non-hole areas into mesh areas. When more than one
 * mesh area results, it binds them again with uniform properties to get a single outer outline.
 * Thickness and AreasAt query the stored raw areas, IsPointOnFoundation and HitTest query the mesh
 * areas, and BoundaryAt queries the constant-property list. Most queries and computed values
 * return a neutral result while HasABoundary is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Graphics;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class FoundationBoundary : StructureObject
    {
        /// <summary>
        /// Starts with an empty mesh-area list, so ConcreteVolume is 0 before the first
        /// UpdateBoundary.
        /// </summary>
        public FoundationBoundary() : base("Foundation Boundary")
        {
            mFoundation = new List<MeshArea>();
        }

        #region Overlap properties

        public enum OverlapThickness { UseSmallest, UseLargest, UseSum }

        public enum OverlapModulus { UseSmallest, UseLargest, UseAverage, UseSum }

        /// <summary>
        /// Text fragments keyed by each option; only the modulus rule has an average option.
        /// </summary>
        public static Dictionary<OverlapThickness, string> OverlapName = new Dictionary<OverlapThickness, string>() { { OverlapThickness.UseSmallest, "smallest" }, { OverlapThickness.UseLargest, "largest" }, { OverlapThickness.UseSum, "sum of" } };
        public static Dictionary<OverlapModulus, string> OverlapModulusName = new Dictionary<OverlapModulus, string>() { { OverlapModulus.UseSmallest, "smallest" }, { OverlapModulus.UseLargest, "largest" }, { OverlapModulus.UseSum, "sum of" }, { OverlapModulus.UseAverage, "average of" } };
        /// <summary>
        /// Returns nothing unless the last UpdateBoundary found overlaps, and holes are skipped.
        /// The loops visit each ordered pair, so a pair whose overlap test holds both ways comes
        /// back as both (A, B) and (B, A). The areas argument is used as passed, not the stored
        /// areas.
        /// </summary>
        public IEnumerable<Tuple<Area, Area>> OverlapPairs(IEnumerable<Area> areas)
        {
            var ans = new List<Tuple<Area, Area>>();
            if (mHaveOverlaps)
            {
                foreach (var area in areas.Where(a => !a.IsHole))
                {
                    foreach (var a in areas.Where(a => a != area && !a.IsHole))
                    {
                        if (a.OutsideBoundary.Overlaps(area.OutsideBoundary))
                        {
                            var pair = new Tuple<Area, Area>(area, a); // Return them in the same order they were given.  Yes, the higher overlap modulus thickness might be first.
                            ans.Add(pair);
                        }
                    }
                }
            }
            return ans;
        }

        #endregion

        #region Boundary update

        /// <summary>
        /// With no areas, only the outline and the overlap flag are cleared, so HasABoundary turns
        /// false while the mesh-area lists keep their earlier content.
        /// </summary>
        public void UpdateBoundary(IModelCriteria criteria, IEnumerable<Area> areas, Concrete material)
        {
            mProjectAreas = areas;
            mHaveOverlaps = false;
            double totalArea = 0;
            mOutsideBoundary = null;
            if (areas.Count() > 0)
            {
                // Pieces join where the thickness and modulus that their plates take under the
                // overlap rules are equal.
                var binder = new AreaBinder(true, ids =>
                {
                    // The key for a set of area IDs is its thickness and soil modulus, worked out
                    // with the overlap rule types chosen in the criteria.
                    var over = areas.Where(a => ids.Contains(a.ID)).ToHashSet();
                    return new[] { MeshController.Thickness(over, criteria.OverlapThicknessType), MeshController.SoilModulus(over, criteria.OverlapModulusType) };
                });
                var shapes = new List<Tuple<IPolygon3D, int, string, double, IMeshMaterial>>();
                var outlineShapes = new List<Tuple<IPolygon3D, int, string, double, IMeshMaterial>>();
                var holes = new List<IPolygon3D>();
                List<MeshArea> meshAreas = new List<MeshArea>();
                foreach (var area in areas)
                {
                    if (!area.IsHole)
                    {
                        // Holes go to the binder separately and add nothing to totalArea.
                        // totalArea sums the net area of every solid area, so overlapped parts are
                        // counted once per area.
                        shapes.Add(new Tuple<IPolygon3D, int, string, double, IMeshMaterial>(area.OutsideBoundary, area.ID, area.Name, area.Mesh.Thickness, (IMeshMaterial)material));
                        // The outline copies give every piece thickness 1 and the default
                        // concrete, so they differ only in geometry when bound for the outline.
                        outlineShapes.Add(new Tuple<IPolygon3D, int, string, double, IMeshMaterial>(area.OutsideBoundary, area.ID, area.Name, 1.0, (IMeshMaterial)Concrete.Default));
                        totalArea += area.NetArea;
                    }
                    else
                    {
                        holes.Add(area.OutsideBoundary);
                    }
                }
                // Overlap is tested on every pair of solid pieces.
                if (shapes.Any(s => shapes.Any(s1 => s1 != s && s1.Item1.Overlaps(s.Item1))))
                {
                    mHaveOverlaps = true;
                }
                // If binding fails, nothing below runs, which leaves the outline null and
                // HasABoundary false.
                if (binder.Bind(shapes, holes, out meshAreas))
                {
                    foreach (var meshArea in meshAreas)
                    {
                        // Spreads the requested element count over the total area with 50% slack.
                        // For example, an area of 1200 and 400 elements give a maximum element
                        // area of 1200/400·1.5 = 4.5.
                        meshArea.MeshElementMaximumArea = totalArea / criteria.ApproximateElementCount * 1.5;
                    }
                    // Only the first mesh area is turned to counter-clockwise order here.
                    if (meshAreas[0].Boundary.HasClockwiseOrdering)
                    {
                        ((Polygon3D)meshAreas[0].Boundary).ReverseCorners();
                    }
                    if (meshAreas.Count() > 1)
                    {
                        List<MeshArea> outline;
                        // The outline is accepted only when the uniform pieces merge into exactly
                        // one region.
                        if (new AreaBinder(true).Bind(outlineShapes, holes, out outline) && outline.Count() == 1)
                        {
                            if (outline[0].Boundary.HasClockwiseOrdering)
                            {
                                ((Polygon3D)outline[0].Boundary).ReverseCorners();
                            }
                            mOutsideBoundary = outline[0].Boundary.CornerPoints;
                        }
                        else
                        {
                            // Keeps just the first mesh area and leaves the outline null, so
                            // HasABoundary reports false.
                            mFoundation = new List<MeshArea>() { meshAreas[0] };
                            return;
                        }
                        // ConstantPropertiesMeshAreas becomes the single outline area.
                        mConstantMaterialAndThicknessFoundation = outline;
                    }
                    else
                    {
                        // With one mesh area, that area serves as the outline, the mesh and the
                        // constant-property area.
                        mOutsideBoundary = meshAreas[0].Boundary.CornerPoints;
                        mConstantMaterialAndThicknessFoundation = meshAreas;
                    }
                    mFoundation = meshAreas;
                }
            }
        }

        #endregion

        #region Data accessors

        public IEnumerable<IPoint3D> OutsideBoundary { get { return mOutsideBoundary; } }

        public bool HasOverlaps { get { return mHaveOverlaps; } }

        public bool HasABoundary { get { return mFoundation != null && mFoundation.Any() && mOutsideBoundary != null; } }

        public IEnumerable<MeshArea> MeshAreas { get { return mFoundation; } }

        public IEnumerable<MeshArea> ConstantPropertiesMeshAreas { get { return mConstantMaterialAndThicknessFoundation; } }

        /// <summary>
        /// Thickness at a point is taken from the areas AreasAt returns. With slabs of 12 and 18
        /// there, UseSmallest gives 12, UseLargest gives 18 and UseSum gives 30.
        /// </summary>
        public double Thickness(IPoint3D pt, OverlapThickness overlapType)
        {
            var idmResult = from area in AreasAt(pt) select area.Mesh.Thickness;
            switch (overlapType)
            {
                case OverlapThickness.UseSmallest:
                    return idmResult.MinOrZero();
                case OverlapThickness.UseLargest:
                    return idmResult.MaxOrZero();
                case OverlapThickness.UseSum:
                    return idmResult.Sum();
                default:
                    throw new IXRARIXException("Add a new OverlapThickness?");
            }
        }

        /// <summary>
        /// Every area whose interior strictly contains pt counts. Only when none does is a point on
        /// a side matched, and then only the first such area in project order, so a point on a
        /// shared edge yields one area, not two. Returns empty before UpdateBoundary or for a null
        /// point.
        /// </summary>
        public IReadOnlyList<Area> AreasAt(IPoint3D pt)
        {
            if (pt == null || mProjectAreas == null)
            {
                return System.Collections.Immutable.ImmutableList<Area>.Empty;
            }
            Area[] excludingSides() => (from a in mProjectAreas where !a.IsHole && a.OutsideBoundary != null && a.OutsideBoundary.IsPointContained(pt, false) select a).ToArray();
            var ans = excludingSides();
            if (ans.Any())
            {
                return ans;
            }
            return (from a in mProjectAreas where !a.IsHole && a.OutsideBoundary != null && a.OutsideBoundary.IsPointContained(pt, true) select a).Take(1).ToArray(); // Use side
        }

        public double Thickness(ILine3D line, OverlapThickness overlapType)
        {
            // A line takes the thickness at its midpoint.
            return Thickness(line.MidPoint(), overlapType);
        }

        public bool IsPointOnFoundation(IPoint3D pt, bool includeOnBoundary)
        {
            if (!HasABoundary)
                return false;
            // The first mesh area that contains pt decides: a point in that area's hole returns
            // false without checking later areas.
            foreach (var area in mFoundation)
            {
                HitDetails hit;
                if (area.IsPointInArea(pt, includeOnBoundary, DoubleUtility.Tolerance, out hit))
                {
                    if (area.IsPointInHole(pt))
                        return false;
                    else
                        return true;
                }
            }
            return false;
        }

        public MeshArea BoundaryAt(IPoint3D pt)
        {
            // Also returns null when the constant-property list was never set; points on a
            // boundary count as inside.
            if (!HasABoundary || mConstantMaterialAndThicknessFoundation == null)
                return null;
            foreach (var area in mConstantMaterialAndThicknessFoundation)
            {
                HitDetails hit;
                if (area.IsPointInArea(pt, true, DoubleUtility.Tolerance, out hit))
                {
                    return area;
                }
            }
            return null;
        }

        public ETAreaHit HitTest(IPoint3D pt)
        {
            if (!HasABoundary)
                return ETAreaHit.NO_HIT;
            foreach (var area in mFoundation)
            {
                HitDetails hit;
                if (area.IsPointInArea(pt, true, DoubleUtility.Tolerance, out hit))
                {
                    // Delegates to the first mesh area containing the point, sides included, for
                    // the detailed hit kind.
                    return area.HitTest(pt);
                }
            }
            return ETAreaHit.NO_HIT;
        }

        #endregion

        #region Structure Object Overrides

        public override string IsValid()
        {
            if (!HasABoundary)
                return "No boundary defined";
            return null;
        }

        /// <summary>
        /// Static hook for all instances, invoked after the base visual when it is set.
        /// </summary>
        public static Action<FoundationBoundary> GraphicsFactory;

        protected override void CreateVisual()
        {
            base.CreateVisual();

            if (GraphicsFactory != null)
            {
                GraphicsFactory.Invoke(this);
            }
        }

        #region Computed Values

        /// <summary>
        /// Maximum and minimum are taken over the mesh-area thicknesses, and both are 0 without a
        /// boundary.
        /// </summary>
        public double MaximumThickness { get { return !HasABoundary ? 0 : mFoundation.Select(a => a.Thickness).Max(); } }

        public double MinimumThickness { get { return !HasABoundary ? 0 : mFoundation.Select(a => a.Thickness).Min(); } }

        public double NetArea { get { return !HasABoundary ? 0 : mFoundation.Select(a => a.NetArea).Sum(); } }

        /// <summary>
        /// Width of the outline's bounding box in X; for example, corners at x = 0, 12 and 30 give
        /// 30.
        /// </summary>
        public double OutsideWidth
        {
            get
            {
                if (!HasABoundary)
                {
                    return 0;
                }
                double xMin = double.MaxValue, xMax = double.MinValue;
                foreach (var pt in mOutsideBoundary)
                {
                    xMin = Math.Min(xMin, pt.X);
                    xMax = Math.Max(xMax, pt.X);
                }
                return xMax - xMin;
            }
        }

        public double OutsideHeight
        {
            get
            {
                if (!HasABoundary)
                {
                    return 0;
                }
                double yMin = double.MaxValue, yMax = double.MinValue;
                foreach (var pt in mOutsideBoundary)
                {
                    yMin = Math.Min(yMin, pt.Y);
                    yMax = Math.Max(yMax, pt.Y);
                }
                return yMax - yMin;
            }
        }

        /// <summary>
        /// Sums net area times thickness over the mesh areas, without checking HasABoundary.
        /// </summary>
        public double ConcreteVolume { get { double ans = 0; foreach (var a in mFoundation) ans += a.NetArea * a.Thickness; return ans; } }
        #endregion

        #endregion

        #region data members
        /// <summary>
        /// Mesh areas, split where the resolved thickness or modulus differs.
        /// </summary>
        IEnumerable<MeshArea> mFoundation;
        /// <summary>
        /// The single outline area when several mesh areas exist, otherwise the one mesh area.
        /// </summary>
        IEnumerable<MeshArea> mConstantMaterialAndThicknessFoundation;
        IEnumerable<IPoint3D> mOutsideBoundary;
        /// <summary>
        /// Raw project areas, holes included, as passed to the last UpdateBoundary; AreasAt reads
        /// them.
        /// </summary>
        IEnumerable<Area> mProjectAreas;
        bool mHaveOverlaps;
        #endregion
    }
}
