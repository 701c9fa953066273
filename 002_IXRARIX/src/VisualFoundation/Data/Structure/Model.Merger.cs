/*
 * Merges the selected foundation areas that overlap or touch. Merge first filters the selection.
 * JoinedGroups then splits it into same-kind groups with a union-find over pairwise touch tests.
 * For each group, the clipper unions the outlines, the group's areas are replaced by one area, and
 * each enclosed opening is added as a hole. NewArea and OutlinePoints build those areas from the
 * union's corners plus any existing vertices on its sides. Any error is written to change.ErrorMsg
 * and stops the work, and outlinesChanged runs once, only after every group has merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model
    {
        partial class AreaModel
        {
            /// <summary>
            /// After areas were replaced: drops the vertices no area uses and rebuilds the
            /// foundation.
            /// </summary>
            void Vertex_ControlPointsChanged(Change change)
            {
                CleanUpVertices(change);
                // Cleanup may set an error message. The foundation is rebuilt and recorded in the
                // change only when no error was set.
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }
        }

        /// <summary>
        /// Merges the selected areas that overlap or touch into one user drawn area each, taking
        /// the properties (thickness first of all) of the first of them, so they count as one
        /// slab (or one hole) of the same height. Openings the union encloses become holes.
        /// </summary>
        static class Merger
        {
            public static void Merge(VertexCollection vertices, AreaCollection areas, double tolerance,
                Func<IPoint3D, Change, Vertex> getOrCreateVertex, Action<Change> outlinesChanged, Change change)
            {
                // Areas without an outside boundary are left out, because both the touch test and
                // the union work on that boundary.
                var selected = areas.Where(a => a.IsSelected && a.OutsideBoundary != null).ToList();
                if (selected.Count < 2)
                {
                    change.ErrorMsg = "Select two or more foundations to merge.";
                    return;
                }
                // Groups of one are left unchanged. Example: if A and B touch and C touches
                // neither, the groups are {A,B} and {C}, and only {A,B} is merged.
                var groups = JoinedGroups(selected).Where(g => g.Count > 1).ToList();
                if (groups.Count == 0)
                {
                    change.ErrorMsg = "The selected foundations neither overlap nor touch.";
                    return;
                }
                foreach (var group in groups)
                {
                    // Subtracting nothing from the group's outlines gives their union. Exactly one
                    // piece is required; otherwise the merge stops here, and any groups already
                    // handled stay replaced in the change.
                    var pieces = Polygon3DClipper.Default.Subtract(group.Select(a => a.OutsideBoundary), Enumerable.Empty<IPolygon3D>());
                    if (pieces == null || pieces.Count != 1)
                    {
                        change.ErrorMsg = "The selected foundations could not be merged.";
                        return;
                    }
                    // The first area of the group, in selection order, gives its name and
                    // properties to the merged outline and to every opening hole.
                    var template = group[0];
                    foreach (var area in group)
                    {
                        areas.Remove(area, change);
                    }
                    var (outline, openings) = pieces[0];
                    areas.Add(NewArea(template.Name, outline, template, template.IsHole, vertices, tolerance, getOrCreateVertex, change), change);
                    foreach (var opening in openings)
                    {
                        // An error recorded in the change by the previous step stops before the
                        // next opening is added.
                        if (change.ErrorMsg != null)
                        {
                            return;
                        }
                        areas.Add(NewArea(areas.NextName(), opening, template, true, vertices, tolerance, getOrCreateVertex, change), change);
                    }
                    if (change.ErrorMsg != null)
                    {
                        return;
                    }
                }
                // Reached only if every group merged without error.
                outlinesChanged(change);
            }

            /// <summary>
            /// The selected areas gathered into groups that overlap or touch, slabs with slabs and
            /// holes with holes, each group in the areas' order.
            /// </summary>
            static List<List<Area>> JoinedGroups(List<Area> selected)
            {
                // Each entry holds its parent index, and a root points to itself. Root shortens
                // the path as it climbs, by writing the root back into each visited entry.
                var group = Enumerable.Range(0, selected.Count).ToArray();
                int Root(int i) => group[i] == i ? i : group[i] = Root(group[i]);
                for (int i = 0; i < selected.Count; i++)
                {
                    for (int j = i + 1; j < selected.Count; j++)
                    {
                        // Only slab–slab or hole–hole pairs are tested. Pairs already in one group
                        // skip the clipper's merge test.
                        if (selected[i].IsHole == selected[j].IsHole && Root(i) != Root(j)
                            && Polygon3DClipper.Default.Merge(selected[i].OutsideBoundary, selected[j].OutsideBoundary, out _, true))
                        {
                            // Hangs j's root under i's root. Example: the links A–B and then B–C
                            // put B's root and then C's root under A, which gives one group of
                            // three.
                            group[Root(j)] = Root(i);
                        }
                    }
                }
                // GroupBy keeps first-seen order, so the groups and their members follow the
                // selection order, and group[0] is the earliest selected area.
                return Enumerable.Range(0, selected.Count).GroupBy(Root).Select(g => g.Select(i => selected[i]).ToList()).ToList();
            }

            static Area NewArea(string name, IPolygon3D outline, Area template, bool isHole, IEnumerable<Vertex> vertices,
                double tolerance, Func<IPoint3D, Change, Vertex> getOrCreateVertex, Change change)
            {
                // Builds the outline points, which include the existing vertices lying on the
                // sides.
                var points = OutlinePoints(outline, vertices, tolerance);
                // Distinct drops repeats when two points resolve to the same vertex.
                var outlineVertices = points.Select(p => getOrCreateVertex(p, change)).Distinct().ToList();
                // The template's properties are copied into a drawn area, whose boundary is set to
                // the new vertices before the area is built from it.
                var drawn = new Area(template);
                drawn.ModifyOutsideBoundary(outlineVertices, true);
                var area = new Area(name, outlineVertices, drawn);
                area.IsHole = isHole;
                return area;
            }

            /// <summary>
            /// The outline's corners with the existing vertices that lie on its sides put in
            /// between, so that areas sharing them stay joined to the merged one.
            /// </summary>
            static List<IPoint3D> OutlinePoints(IPolygon3D outline, IEnumerable<Vertex> vertices, double tolerance)
            {
                var corners = outline.CornerPoints.ToList();
                var points = new List<IPoint3D>();
                for (int i = 0; i < corners.Count; i++)
                {
                    var a = corners[i];
                    // The modulo wraps to the first corner, so the closing side also collects its
                    // vertices.
                    var b = corners[(i + 1) % corners.Count];
                    points.Add(a);
                    // Takes vertices within tolerance of side a–b but not within tolerance of
                    // either end, ordered by distance from a. Example: for side (0,0)–(10,0) with
                    // vertices at (7,0) and (3,0), the points are (0,0), (3,0), (7,0), then the
                    // next corner.
                    points.AddRange(vertices
                        .Where(v => v.DistanceTo(a) > tolerance && v.DistanceTo(b) > tolerance && DistanceToSide(v, a, b) <= tolerance)
                        .OrderBy(v => v.DistanceTo(a)));
                }
                return points;
            }

            /// <summary>
            /// Plan distance (Z is ignored) from p to segment a–b. t is the projection clamped to
            /// [0,1], so points past an end measure to that end, and a zero-length side measures to
            /// a. Example: a=(0,0), b=(10,0), p=(12,3) gives t=1 and a distance of √13 ≈ 3.61.
            /// </summary>
            static double DistanceToSide(IPoint3D p, IPoint3D a, IPoint3D b)
            {
                double dx = b.X - a.X, dy = b.Y - a.Y;
                double lengthSquared = dx * dx + dy * dy;
                double t = lengthSquared > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared)) : 0;
                double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
                return Math.Sqrt(ex * ex + ey * ey);
            }
        }
    }
}
