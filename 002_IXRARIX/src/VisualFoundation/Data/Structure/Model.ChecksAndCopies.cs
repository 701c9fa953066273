/*
 * Validates the foundation model, measures its extents, holds its plate mesh and makes translated,
 * circular and mirrored copies of structure objects. Problems and Warnings build readable messages
 * from several sources: overlap settings, member-meshing results, element sizes against footing
 * thickness, and the spacing of points that need a mesh node. Both read the plate mesh and the
 * member-meshing results, so their output depends on whether a mesh has been set or deleted. The
 * extent properties scan nodes and area vertices, and a callback walker handles the selected
 * subset. GenerateCopies either turns a copy pattern into offsets or hands each object to per-type
 * spin and mirror helpers; it passes the change to every add and pairs originals with their copies
 * in the CopyMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using Newtonsoft.Json;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model : IReadonlyModel
    {
        /*!
        * **Problems**: This function does a series of checks and reports invalid
        * conditions.
        */
        public IEnumerable<string> Problems()
        {
            List<string> problems = new List<string>();
            // Stability requirement messages come first, so they lead the returned list.
            problems.AddRange(CheckRequirementsForStability());
            if (Foundation != null && Foundation.HasOverlaps)
            {
                // These flags keep each overlap message to a single entry, however many
                // overlapping pairs share the mismatch; once both are set, the remaining pairs add
                // nothing.
                bool includeSelfWeightError = false;
                bool overrideErrorSizeError = false;
                // OverlapPairs yields pairs of areas, and each pair is compared on its two meshes'
                // settings.
                var overlaps = Foundation.OverlapPairs(Areas);
                if (overlaps != null && overlaps.Any())
                {
                    foreach (var overlap in overlaps)
                    {
                        Area first = overlap.Item1;
                        Area second = overlap.Item2;
                        if (first.Mesh.IncludeSelfWeight != second.Mesh.IncludeSelfWeight && !includeSelfWeightError)
                        {
                            includeSelfWeightError = true;
                            problems.Add("Slabs overlap and also have different self weight settings.  The self weight settings must be the same to handle the overlap.");
                        }

                        if (!overrideErrorSizeError)
                        {
                            // Mesh size counts as different when the override flags differ or the
                            // maximum element areas differ under DoubleUtility.Equals, so two
                            // slabs with equal flags but areas of 1.0 and 1.5 still raise the
                            // message.
                            if (first.Mesh.OverrideSize != second.Mesh.OverrideSize || !DoubleUtility.Equals(first.Mesh.MaxElementArea, second.Mesh.MaxElementArea))
                            {
                                overrideErrorSizeError = true;
                                problems.Add("Slabs overlap and also have different mesh size settings.  The mesh size settings must be the same to handle the overlap.");
                            }
                        }
                    }
                }

                
            }

            // A member-meshing error heading may hold several lines, and each becomes its own
            // problem; while an error exists, the node-coverage check below is skipped.
            string error = MemberMeshResults?.TaskInfo?.Error?.Heading;
            if (error != null)
            {
                problems.AddRange(error.Split('\n'));
            }
            else if (mMemberMeshingResults != null)
            {
                // Each entry pairs the owning object, the point that needs a mesh node and a label
                // for the message: piles and piers give their own location, walls and grade beams
                // give both end points.
                List<Tuple<StructureObject, IPoint3D, string>> neededNodes = new List<Tuple<StructureObject, IPoint3D, string>>();
                foreach (Pile pile in Piles)
                {
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(pile, pile, "Pile"));
                }
                foreach (Pier pier in Piers)
                {
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(pier, pier, "Pier"));
                }

                foreach (Member wall in Walls)
                {
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(wall, wall.StartPoint, "Wall"));
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(wall, wall.EndPoint, "Wall"));
                }
                foreach (Member beam in GradeBeams)
                {
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(beam, beam.StartPoint, "Beam"));
                    neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(beam, beam.EndPoint, "Beam"));
                }

                foreach (Tuple<StructureObject, IPoint3D, string> item in neededNodes)
                {
                    // Searches the model nodes plus any plate-mesh nodes for the smallest
                    // Difference to the point; the square root of that value is then compared to
                    // the nodal tolerance, and the point is reported when it is larger.
                    double distSquared = AllNodes.Min(a => a.Difference(item.Item2));
                    if (Math.Sqrt(distSquared) > mCriteria.NodalTolerance)
                    {
                        problems.Add(item.Item3 + " " + item.Item1.Name + " point at " + item.Item2.PrintXY() + " does not have a meshed node.  Consider moving it away from directly on the nearby object.");
                    }
                }

            }
            // Problems come back in the order found: stability, overlap settings, then either the
            // member-meshing error lines or the missing-node messages.
            return problems;
        }


        /*!
        * **Warnings**: This function does a series of checks to find potentially
        * troublesome model geometry.
        */
        public IEnumerable<string> Warnings(
            FoundationBoundary.OverlapThickness overlapThickness, 
            FoundationBoundary.OverlapModulus overlapModulus )
        {
            // Order matters here: the overlap message, if any, is first, then the thickness header
            // and thickness messages, then the thick-footing message and the point-spacing
            // messages.
            List<string> warnings = new List<string>();

            bool overlapFound = false;
            if (Foundation.HasOverlaps)
            {
                warnings.Add(
                    $"Slabs overlap, the footing thickness at these location will be the\r\n" +
                    $"{FoundationBoundary.OverlapName[overlapThickness]} of all overlapping slabs and the soil modulus at these locations\r\n" +
                    $"will be the {FoundationBoundary.OverlapModulusName[overlapModulus]} of all overlapping slabs.\r\n");
                // Remembered so that the thickness header is placed after the overlap message
                // rather than before it.
                overlapFound = true;
            }

            foreach (Pier pier in Piers)
            {
                if (pier != null)
                {
                    // Thickness is sampled at the pier's own X and Y; a pier whose longest side is
                    // 0.9 on a footing 0.6 thick is reported.
                    double thickness = Thickness(pier.X, pier.Y);
                    if (pier.LongestSide > thickness)
                    {
                        warnings.Add($"Pier {pier.Name} is larger than footing thickness and is modeled as a point.");
                    }
                }
            }

            foreach (Pile pile in Piles)
            {
                if (pile != null)
                {
                    double thickness = Thickness(pile.X, pile.Y);
                    if (pile.LongestSide > thickness)
                    {
                        warnings.Add($"Pile {pile.Name} is larger than footing thickness and is modeled as a point.");
                    }
                }
            }

            foreach (Member beam in GradeBeams)
            {
                if (beam != null)
                {
                    Point3D mid = beam.MidPoint();
                    // A grade beam is checked only at its midpoint, so thickness changes along its
                    // length are not considered.
                    double thickness = Thickness(mid.X, mid.Y);
                    if (beam.Width > thickness)
                    {
                        warnings.Add($"Beam {beam.Name} is wider than footing thickness and is modeled as a line.");
                    }
                }
            }
            // The count test asks whether any thickness message was added: with an overlap, the
            // first entry is the overlap message, so more than one entry is needed; without one, a
            // single entry is enough. Example: an overlap plus two pier messages gives three
            // entries, and the header goes in at index 1. Only pier, pile and beam messages are
            // counted, because the later warnings are added after this point.
            if (warnings.Count > 1 || (!overlapFound && warnings.Count == 1))
            {
                warnings.Insert(overlapFound ? 1 : 0,
                    "You have 1 or more thickness warnings that follow.  Innacurate\r\nresults might exist near the listed elements.\r\n"
                    + "Large structural elements might be best modeled using several \r\n"
                    + "closely spaced smaller elements.  Forces and stresses around the large \r\n"
                    + "element would be better approximated in the model if you did this.\r\n");
            }

            // The footing is flagged when its largest thickness exceeds the larger of its outside
            // width and height; a zero outer length skips the test.
            double maxOuterLength = Math.Max(Foundation.OutsideWidth, Foundation.OutsideHeight);
            if (maxOuterLength > 0 && Foundation.MaximumThickness > maxOuterLength)
            {
                warnings.Add($"The footing is very thick. Analysis results may not be accurate.");
            }

            // Same list of points needing mesh nodes as in Problems: piles and piers by location,
            // walls and grade beams by both ends.
            List<Tuple<StructureObject, IPoint3D, string>> neededNodes = Piles.Select(pile => new Tuple<StructureObject, IPoint3D, string>(pile, pile, "Pile")).Concat(Piers.Select(pier => new Tuple<StructureObject, IPoint3D, string>(pier, pier, "Pier"))).ToList();

            foreach (Member wall in Walls)
            {
                neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(wall, wall.StartPoint, "Wall"));
                neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(wall, wall.EndPoint, "Wall"));
            }
            foreach (Member beam in GradeBeams)
            {
                neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(beam, beam.StartPoint, "Beam"));
                neededNodes.Add(new Tuple<StructureObject, IPoint3D, string>(beam, beam.EndPoint, "Beam"));
            }

            if (mMesh != null)
            {
                // The average plate area sets the target spacing; with an average of 2.0,
                // desiredLength is sqrt(4.0) = 2.0, and pairs closer than 1.0 are reported.
                double avgArea = mMesh.DataPlates.Sum(p => p.Area) / mMesh.DataPlates.Count();
                double desiredLength = Math.Sqrt(2 * avgArea);
                // Every unordered pair is compared once, so the cost grows with the square of the
                // number of points, and the two ends of one wall or beam are compared too. Pairs
                // closer than the nodal tolerance are treated as coincident and not reported.
                for (int i = 0; i < neededNodes.Count - 1; i++)
                {
                    for (int j = i + 1; j < neededNodes.Count; j++)
                    {
                        IPoint3D pt1 = neededNodes[i].Item2;
                        IPoint3D pt2 = neededNodes[j].Item2;
                        double dist = pt1.DistanceTo(pt2);
                        if (dist >= mCriteria.NodalTolerance && dist < desiredLength / 2.0)
                        {
                            // The distance is shown in the small length unit with its unit label,
                            // formatted by Unit.show.
                            warnings.Add(neededNodes[i].Item3 + " " + neededNodes[i].Item1.Name + " point at " + pt1.PrintXY() + " is " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, dist, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " away from " + neededNodes[j].Item3 + " " +
                                                neededNodes[j].Item1.Name + " point at " + pt2.PrintXY() + ".\r\nThis might lead to meshing problems.\r\n");
                        }
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// In selected mode, selected beams, walls and areas bring in their end nodes, vertices
        /// and, for non-triangle areas, the center vertex, so that moving a selection also moves
        /// the points that define it; each point is added once. Compound walls move by their centre.
        /// </summary>
        private void GetMoveablePoints(bool onlySelected, out List<Node> nodes, out List<Vertex> vertices, out List<Pier> piers, out List<Pile> piles, out List<CompoundWall> compoundWalls)
        {
            // Outside selected mode, every node, vertex, pile, pier and compound wall is returned
            // in new lists, so callers can add to or remove from the lists without changing the
            // model's collections.
            if (!onlySelected)
            {
                nodes = mNodes.ToList();
                vertices = Vertices.ToList();
                piles = mPiles.ToList();
                piers = mPiers.ToList();
                compoundWalls = mCompoundWalls.ToList();
            }
            else
            {
                // Selected mode starts from the items selected directly, then widens the node and
                // vertex lists from selected members and areas.
                compoundWalls = CompoundWalls.Where(w => w.IsSelected).ToList();
                nodes = Nodes.Where(node => node.IsSelected).ToList();
                piles = Piles.Where(p => p.IsSelected).ToList();
                piers = Piers.Where(p => p.IsSelected).ToList();
                vertices = Vertices.Where(v => v.IsSelected).ToList();
                List<Member> lines = GradeBeams.Where(g => g.IsSelected).ToList();
                lines.AddRange(Walls.Where(w => w.IsSelected));
                // Both end nodes of a selected beam or wall are added even when the nodes
                // themselves are not selected; the Contains test is a linear search over the list.
                foreach (Member line in lines)
                {
                    if (!nodes.Contains(line.Node1))
                    {
                        nodes.Add(line.Node1);
                    }

                    if (!nodes.Contains(line.Node2))
                    {
                        nodes.Add(line.Node2);
                    }
                }

                foreach (Area area in Areas.Where(a => a.IsSelected))
                {
                    foreach (Vertex p in area.Vertices)
                    {
                        if (!vertices.Contains(p))
                        {
                            vertices.Add(p);
                        }
                    }

                    // Customized vertex-list areas add no center; other types add their center
                    // once, when it is not null.
                    if (area.Type != Area.AreaType.CustomizedVertexList && area.Center != null)
                    {
                        if (!vertices.Contains(area.Center))
                        {
                            vertices.Add(area.Center);
                        }
                    }
                }
            }
        }

        public bool HasABoundaryAt(IPoint3D pt, bool includeOnBoundary)
        {
            // Both hit tests are guarded by HasABoundary, so without a boundary they return false
            // and the foundation is not queried.
            return Foundation.HasABoundary && Foundation.IsPointOnFoundation(pt, includeOnBoundary);
        }
        public bool InAHole(IPoint3D pt)
        {
            // Only a HOLE_HIT result counts, so a point outside the foundation also returns false.
            return Foundation.HasABoundary && Foundation.HitTest(pt) == ETAreaHit.HOLE_HIT;
        }

        ///*!
        //* The extents of the model in the x/y dimensions in length units.
        //*/
        public Box3D BoundingBox(bool selectedItems)
        {
            // An empty model returns a default Box3D instead of the MinValue and MaxValue start
            // values the coordinate scans would return.
            bool empty = !Nodes.Any() && !Vertices.Any();
            if (empty)
            {
                return new Box3D();
            }

            // The selected extents also track Z, while the full-model extents keep Z at 0.
            Point3D minimum = selectedItems ? MinimumSelectedCoordinates : MinimumCoordinates;
            Point3D maximum = selectedItems ? MaximumSelectedCoordinates : MaximumCoordinates;

            return new Box3D(minimum, maximum);
        }
        [JsonIgnore]
        public Point3D Size
        {
            get
            {
                // With no nodes or vertices the size is zero; otherwise it is maximum minus
                // minimum, so X from 2 to 10 gives 8, and Z is 0 because both corners carry Z 0.
                bool empty = !Nodes.Any() && !Vertices.Any();
                if (empty)
                {
                    return new Point3D(0, 0, 0);
                }

                Point3D minimum = MinimumCoordinates;
                Point3D maximum = MaximumCoordinates;

                return new Point3D(maximum.X - minimum.X, maximum.Y - minimum.Y, maximum.Z - minimum.Z);
            }
        }

        [JsonIgnore]
        public Point3D GeometricCentroid
        {
            get
            {
                // Midpoint of the extents: X from 2 to 10 gives a centroid X of 6, and Z comes out
                // 0.
                Point3D max = MaximumCoordinates;
                Point3D min = MinimumCoordinates;
                return new Point3D(0.5 * (max.X + min.X),
                    0.5 * (max.Y + min.Y),
                    0.5 * (max.Z + min.Z));
            }
        }

        ///*!
        //* The upper right corner of the model boundary.  Based on node
        //* and boundary coordinates.
        //*/
        [JsonIgnore]
        public Point3D MaximumCoordinates
        {
            get
            {
                // Starting from double.MinValue lets the first point replace the start value; only
                // X and Y are scanned, and Z stays 0.
                Point3D max = new Point3D(double.MinValue, double.MinValue,0 );
                foreach (Node n in Nodes)
                {
                    if (n.X > max.X)
                    {
                        max.X = n.X;
                    }
                    if (n.Y > max.Y)
                    {
                        max.Y = n.Y;
                    }
                }
                // Area vertices are read from the area model, so slab outlines widen the extents
                // beyond the nodes.
                foreach (Vertex point in mAreaModel.Vertices)
                {
                    if (point.X > max.X)
                    {
                        max.X = point.X;
                    }

                    if (point.Y > max.Y)
                    {
                        max.Y = point.Y;
                    }
                }
                return max;
            }
        }
        ///*!
        //* The lower left corner of the model's boundary.   Based on node
        //* and boundary coordinates.
        //*/
        [JsonIgnore]
        public Point3D MinimumCoordinates
        {
            get
            {
                // Mirror of MaximumCoordinates: it starts from double.MaxValue and keeps the
                // smallest X and Y, with Z fixed at 0.
                Point3D min = new Point3D(double.MaxValue, double.MaxValue, 0);
                foreach (Node n in Nodes)
                {
                    if (n.X < min.X)
                    {
                        min.X = n.X;
                    }
                    if (n.Y < min.Y)
                    {
                        min.Y = n.Y;
                    }
                }
                foreach (Vertex point in mAreaModel.Vertices)
                {
                    if (point.X < min.X)
                    {
                        min.X = point.X;
                    }

                    if (point.Y < min.Y)
                    {
                        min.Y = point.Y;
                    }
                }
                return min;
            }
        }

        [JsonIgnore]
        private Point3D MaximumSelectedCoordinates
        {
            get
            {
                // Unlike the full-model corners, all three axes start from a sentinel and are
                // widened by the callback; if nothing is selected, the sentinel values come back
                // unchanged.
                Point3D max = new Point3D(double.MinValue, double.MinValue, double.MinValue);
                // The lambda captures max and updates it for each point SelectedExtents visits; a
                // point visited more than once does not change the result.
                SelectedExtents(pt =>
                {
                    if (pt.X > max.X)
                    {
                        max.X = pt.X;
                    }

                    if (pt.Y > max.Y)
                    {
                        max.Y = pt.Y;
                    }

                    if (pt.Z > max.Z)
                    {
                        max.Z = pt.Z;
                    }
                });

                return max;
            }
        }

        [JsonIgnore]
        private Point3D MinimumSelectedCoordinates
        {
            get
            {
                Point3D min = new Point3D(double.MaxValue, double.MaxValue, double.MaxValue);
                SelectedExtents(pt =>
                {
                    if (pt.X < min.X)
                    {
                        min.X = pt.X;
                    }

                    if (pt.Y < min.Y)
                    {
                        min.Y = pt.Y;
                    }

                    if (pt.Z < min.Z)
                    {
                        min.Z = pt.Z;
                    }
                });

                return min;
            }
        }

        /// <summary>
        /// Walks every selected item and passes the points that define it to expand, so the minimum
        /// and maximum selected corners are built from the same set of points.
        /// </summary>
        private void SelectedExtents(Action<IPoint3D> expand)
        {
            foreach (Node node in mNodes)
            {
                if (node.IsSelected)
                {
                    expand(node);
                }
            }

            foreach (Vertex vertex in mAreaModel.Vertices)
            {
                if (vertex.IsSelected)
                {
                    expand(vertex);
                }
            }

            // Selected beams and walls contribute their end nodes even when those nodes are not
            // selected themselves.
            foreach (var beam in mGradeBeams)
            {
                if (beam.IsSelected)
                {
                    expand(beam.Node1);
                    expand(beam.Node2);
                }
            }
            foreach (var wall in mWalls)
            {
                if (wall.IsSelected)
                {
                    expand(wall.Node1);
                    expand(wall.Node2);
                }
            }



            foreach (Area area in mAreaModel.Areas)
            {
                if (area.IsSelected)
                {
                    // Areas contribute only the corner points of their outside boundary.
                    foreach (var pt in area.OutsideBoundary.CornerPoints)
                    {
                        expand(pt);
                    }
                }
            }

            foreach (var pile in mPiles)
            {
                if (pile.IsSelected)
                {
                    expand(pile);
                }
            }
            foreach (var pier in mPiers)
            {
                if (pier.IsSelected)
                {
                    expand(pier);
                }
            }
            foreach (var wall in mCompoundWalls)
            {
                if (wall.IsSelected)
                {
                    // Compound walls contribute the corners of their shape rather than their
                    // center.
                    foreach (IPoint3D pt in wall.GetShape.CornerPoints)
                    {
                        expand(pt);
                    }
                }
            }
        }

        public MeshData Mesh => mMesh;

        /// <summary>
        /// Replaces the plate mesh without recording anything in a change; AllNodes, Plates and
        /// Warnings read the new value.
        /// </summary>
        internal void SetMesh(MeshData meshData)
        {
            mMesh = meshData;
        }

        ///*!
        //* Delete the mesh data.
        //*/
        public void DeleteMesh(Change change)
        {
            // Each mesh node and plate is removed through the change before the reference is
            // dropped; with no mesh, nothing happens.
            if (mMesh != null)
            {
                foreach (Node node in mMesh.DataNodes)
                {
                    change.Remove(node);
                }

                foreach (Plate quad in mMesh.DataPlates)
                {
                    change.Remove(quad);
                }

                // After this, AllNodes holds only model nodes and Plates is empty.
                mMesh = null;
            }
        }
        public void DeleteMemberMesh()
        {
            // Once this field is null, the node-coverage check in Problems is skipped.
            mMemberMeshingResults = null;
        }

        /// <summary>
        /// Gives an empty sequence when no mesh is set, so AllNodes never concatenates a null.
        /// </summary>
        private IEnumerable<Node> MeshedNodes => mMesh != null ? mMesh.DataNodes : Enumerable.Empty<Node>();

        public IEnumerable<Node> AllNodes => Nodes.Concat(MeshedNodes);
        /// <summary>
        /// Falls back to an empty immutable list, so callers get no null when no mesh exists.
        /// </summary>
        public IReadOnlyList<Plate> Plates => mMesh?.DataPlates ?? (IReadOnlyList<Plate>) System.Collections.Immutable.ImmutableList<Plate>.Empty;

        public void GenerateCopies(IEnumerable<StructureObject> objectsToCopy, CopyInformation modelData, Change change, ref CopyMap map)
        {
            // Linear pattern offsets grow by one spacing per copy: Copies = 3, SpacingX = 2,
            // SpacingY = 0 gives (2,0), (4,0), (6,0). Z is always 0, and the original position is
            // not included.
            if (modelData.Method == CopyInformation.CopyMethod.LinearPattern)
            {
                List<IPoint3D> copyPoints = new List<IPoint3D>();
                double xcoord = 0;
                double ycoord = 0;
                double zcoord = 0;

                for (int copy = 0; copy < modelData.LinearPattern.Copies; copy++)
                {
                    xcoord += modelData.LinearPattern.SpacingX;
                    ycoord += modelData.LinearPattern.SpacingY;
                    copyPoints.Add(new Point3D(xcoord, ycoord, zcoord));
                }
                // Offsets are the outer loop, so every object is placed at the first offset before
                // any is placed at the next.
                foreach (IPoint3D moveBy in copyPoints)
                {
                    foreach (StructureObject obj in objectsToCopy)
                    {
                        GenerateTranslatedObject(obj, moveBy, change, ref map);
                    }
                }
            }
            else if (modelData.Method == CopyInformation.CopyMethod.RectangularPattern)
            {
                // The first row holds the origin plus CopiesX offsets along X.
                List<Point3D> startPoints = new List<Point3D>();
                double xcoord = 0;
                double ycoord = 0;
                double zcoord = 0;
                startPoints.Add(new Point3D(xcoord, ycoord, zcoord));
                for (int copy = 0; copy < modelData.RectangularPattern.CopiesX; copy++)
                {
                    xcoord += modelData.RectangularPattern.SpacingX;                    
                    startPoints.Add(new Point3D(xcoord, ycoord, zcoord));
                }

                List<Point3D> copyPoints = startPoints.ToList();
                // Each further row repeats the first row at the next Y. AddRange enumerates the
                // Select at once, so every row takes that pass's ycoord. CopiesX = 2, CopiesY = 1
                // with spacings 3 and 4 gives (0,0), (3,0), (6,0), (0,4), (3,4), (6,4).
                for (int copy = 0; copy < modelData.RectangularPattern.CopiesY; copy++)
                {
                    ycoord += modelData.RectangularPattern.SpacingY;
                    copyPoints.AddRange(startPoints.Select(p => new Point3D(p.X, ycoord, p.Z)));
                }

                List<Point3D> moveByPoints = copyPoints.ToList();
                // The origin is dropped so the originals are not copied onto themselves; the
                // example above yields five copies of each object.
                moveByPoints.RemoveAt(0);
                foreach (Point3D moveBy in moveByPoints)
                {
                    foreach (StructureObject obj in objectsToCopy)
                    {
                        GenerateTranslatedObject(obj, moveBy, change, ref map);
                    }
                }
            }
            else if (modelData.Method == CopyInformation.CopyMethod.CircularPattern)
            {
                // Circular copies are handled per type by the spin helpers; objects of any other
                // type, including nodes, are passed over.
                foreach (StructureObject obj in objectsToCopy)
                {
                    if (obj is Pile)
                    {
                        spinPile((Pile)obj, modelData, change, ref map);
                    }
                    else if (obj is Pier)
                    {
                        spinPier((Pier)obj, modelData, change, ref map);
                    }
                    else if (obj is Member)
                    {
                        Member member = obj as Member;
                        // Members are told apart by Source: Wall goes to the wall helper, and any
                        // other source goes to the grade beam helper.
                        if (member.Source == MemberSource.Wall)
                        {
                            spinWall(member, modelData, change, ref map);
                        }
                        else
                        {
                            spinGradeBeam(member, modelData, change, ref map);
                        }

                    }
                    else if (obj is Area)
                    {
                        spinArea((Area)obj, modelData, change, ref map);
                    }
                    else if (obj is CompoundWall)
                    {
                        spinCompoundWall((CompoundWall)obj, modelData, change, ref map);
                    }
                }
            }
            else if (modelData.Method == CopyInformation.CopyMethod.MirrorCopy)
            {
                // Mirror copies dispatch the same way, with nodes also handled here; other types
                // are passed over.
                foreach (StructureObject obj in objectsToCopy)
                {
                    if (obj is Node)
                    {
                        mirrorNode((Node)obj, modelData, change, ref map);
                    }
                    else if (obj is Pile)
                    {
                        mirrorPile((Pile)obj, modelData, change, ref map);
                    }
                    else if (obj is Pier)
                    {
                        mirrorPier((Pier)obj, modelData, change, ref map);
                    }
                    else if (obj is Member)
                    {
                        Member member = obj as Member;
                        if (member.Source == MemberSource.Wall)
                        {
                            mirrorWall(member, modelData, change, ref map);
                        }
                        else
                        {
                            mirrorGradeBeam(member, modelData, change, ref map);
                        }
                    }
                    else if (obj is Area)
                    {
                        mirrorArea((Area)obj, modelData, change, ref map);
                    }
                    else if (obj is CompoundWall)
                    {
                        mirrorCompoundWall((CompoundWall)obj, modelData, change, ref map);
                    }

                }
            }
        }
        private void GenerateTranslatedObject(StructureObject o, IPoint3D moveBy, Change change, ref CopyMap map)
        {
            // Adds one copy of o moved by moveBy, passing change to the add call, and records the
            // original and new object in map when the add succeeds.
            if (o is Pile)
            {
                Pile pile = (Pile)o;
                Point3D p1 = new Point3D(pile);
                p1.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                // A pile is skipped when an existing pile already lies within the nodal tolerance
                // of the target, so repeated patterns do not stack piles at one spot; here the
                // Difference result is compared to the tolerance directly.
                if ((mPiles.FirstOrDefault(pt => p1.Difference(pt) <= mCriteria.NodalTolerance)) == null)
                {
                    // A null from AddPile means no pile was added, so nothing is mapped.
                    Pile p = AddPile(p1, change, pile);
                    if (p != null)
                    {
                        CopyItem<Pile> item = new CopyItem<Pile>()
                        {
                            Original = pile,
                            New = p
                        };
                        map.Piles.Add(item);
                    }
                }
            }
            else if (o is Pier)
            {
                Pier pier = (Pier)o;
                Point3D p1 = new Point3D(pier);
                p1.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                if ((mPiers.FirstOrDefault(pt => p1.Difference(pt) <= mCriteria.NodalTolerance)) == null)
                {
                    Pier p = AddPier(p1, change, pier);
                    if (p != null)
                    {
                        CopyItem<Pier> item = new CopyItem<Pier>()
                        {
                            Original = pier,
                            New = p
                        };
                        map.Piers.Add(item);
                    }
                }

            }
            else if (o is Member)
            {
                Member member = (Member)o;
                Point3D p1 = new Point3D(member.Node1);
                p1.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);

                bool added;
                // End nodes are reused when FindOrCreateNode finds one at the moved point; only
                // newly created nodes go into map, so a shared end is mapped once.
                Node start = FindOrCreateNode(p1, change, out added);
                if (added)
                {
                    CopyItem<Node> item = new CopyItem<Node>()
                    {
                        Original = member.Node1,
                        New = start
                    };
                    map.Nodes.Add(item);
                }
                Point3D p2 = new Point3D(member.Node2);
                p2.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                Node end = FindOrCreateNode(p2, change, out added);
                if (added)
                {
                    CopyItem<Node> item = new CopyItem<Node>()
                    {
                        Original = member.Node2,
                        New = end
                    };
                    map.Nodes.Add(item);
                }

                // The member is duplicated with its properties and added between the moved points;
                // success is judged by change.ErrorMsg being null.
                if (member.Source == MemberSource.GradeBeam)
                {
                    Member newMember = new Member(member);
                    AddGradeBeam(p1, p2, newMember, change);
                    if (change.ErrorMsg == null)
                    {
                        // The new beam is taken as the last entry of mGradeBeams, so this relies
                        // on AddGradeBeam appending to that list.
                        Member newerMember = mGradeBeams.Last();
                        CopyItem<Member> item = new CopyItem<Member>()
                        {
                            Original = member,
                            New = newerMember
                        };
                        map.Members.Add(item);
                    }
                }
                else
                {
                    Member newMember = new Member(member);
                    AddWall(p1, p2, newMember, change);
                    if (change.ErrorMsg == null)
                    {
                        Member newerMember = mWalls.Last();
                        CopyItem<Member> item = new CopyItem<Member>()
                        {
                            Original = member,
                            New = newerMember
                        };
                        map.Members.Add(item);
                    }
                }
            }
            else if (o is Area)
            {
                Area area = (Area)o;
                // Customized vertex-list areas move every vertex and pass the original area to
                // AddArea.
                if (area.Type == Area.AreaType.CustomizedVertexList)
                {
                    List<Point3D> newPts = new List<Point3D>();
                    foreach (Vertex pt in area.Vertices)
                    {
                        Point3D newPt = new Point3D(pt);
                        newPt.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                        newPts.Add(newPt);
                    }

                    AddArea(newPts, area, change);
                }
                else
                {
                    // Other area types are rebuilt from their moved control points and moved
                    // center, keeping the same type and mesh thickness.
                    IEnumerable<IPoint3D> pts = area.GetControlPoints();
                    Point3D center = new Point3D(area.Center);
                    center.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                    List<Point3D> newPts = new List<Point3D>();
                    foreach (IPoint3D pt in pts)
                    {
                        Point3D newPt = new Point3D(pt);
                        newPt.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                        newPts.Add(newPt);
                    }
                    AddArea(center, newPts, area.Type, area.Mesh.Thickness, change);
                }
                if (change.ErrorMsg == null)
                {
                    // As with members, the new area is taken as the last one in the area model.
                    Area newArea = mAreaModel.Areas.Last();
                    CopyItem<Area> item = new CopyItem<Area>()
                    {
                        Original = area,
                        New = newArea
                    };
                    map.Areas.Add(item);
                }
            }
            else if (o is CompoundWall)
            {
                CompoundWall wall = (CompoundWall)o;
                // Compound walls are placed by moving their center, and the new wall is read back
                // as the last entry in mCompoundWalls.
                Point3D center = new Point3D(wall.Center);
                center.MoveBy(moveBy.X, moveBy.Y, moveBy.Z);
                AddCompoundWall(center, wall, change);
                if (change.ErrorMsg == null)
                {
                    CompoundWall newWall = mCompoundWalls.Last();
                    CopyItem<CompoundWall> item = new CopyItem<CompoundWall>()
                    {
                        Original = wall,
                        New = newWall
                    };
                    map.CompoundWalls.Add(item);
                }
            }
        }
    }
}
