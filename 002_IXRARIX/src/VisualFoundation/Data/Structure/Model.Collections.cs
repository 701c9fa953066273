/*
 * Keeps a foundation's areas, the vertices they share and its concrete material, and supplies the
 * checked collections for nodes, vertices, grade beams, walls and compound walls. New area points
 * go through FindOrCreateVertex, which reuses any vertex within nodal tolerance, so neighbouring
 * areas share vertex objects. Each mutating method reports failure in change.ErrorMsg and returns
 * at the first error, so callers must check it after every step. After a successful edit, vertices
 * that no area observes are passed to change.Remove and the foundation boundary is rebuilt from
 * the criteria, all areas and the concrete. Write and Read store the material, vertices and areas
 * in one fixed order between matching version markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.TwoD;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model : IReadonlyModel
    {
        # region AreaModel
        partial class AreaModel : IAreaCreationObserver
        {
            /// <summary>
            /// Adds one new vertex per location, in input order. Unlike FindOrCreateVertex, it does
            /// not first look for an existing vertex at the location.
            /// </summary>
            public void AddVertices(IEnumerable<IPoint3D> locations, Change change)
            {
                foreach (var location in locations)
                {
                    InternalAddVertex(location, change, out _, out _);
                    // Stops at the first failure. Vertices added before the failure stay in the
                    // collection.
                    if (change.ErrorMsg != null) return;
                }
            }

            /// <summary>
            /// Shifts every control point and the center by moveAmount in X and Y only, with Z
            /// forced to 0. For example, a control point at (3,4) moved by (2,-1) becomes (5,3,0).
            /// The new points are resolved to shared vertices and a replacement Area is built from
            /// the original. Once that area validates, it is swapped into mAreas, unused vertices
            /// are cleaned up and the foundation is rebuilt.
            /// </summary>
            public void MoveArea(Area original, IPoint3D moveAmount, Change change)
            {
                Debugging.AssertCondition(original.Type != Area.AreaType.CustomizedVertexList, "Can modify customized area center");
                if (original.Type == Area.AreaType.CustomizedVertexList)
                {
                    change.ErrorMsg = "Tried to modify a customized area\'s center";
                    return;
                }
                // A move whose squared length is zero within DoubleUtility's tolerance is reported
                // as an error rather than silently ignored.
                if (DoubleUtility.IsZero(moveAmount.DistanceSquaredTo(new Point3D())))
                {
                    change.ErrorMsg = "Move amount is zero";
                    return;
                }
                var originalPoints = original.GetControlPoints();
                var newPoints = new List<Point3D>();
                foreach (var originalPt in originalPoints)
                {
                    newPoints.Add(new Point3D(originalPt.X + moveAmount.X, originalPt.Y + moveAmount.Y, 0));
                }

                // Reuses existing vertices within nodal tolerance, so a moved area snaps onto
                // vertices that other areas already use.
                var vertices = FindOrCreateVertices(newPoints, change);
                if (change.ErrorMsg != null) return;
                var newCenterLocation = new Point3D(original.Center.X + moveAmount.X, original.Center.Y + moveAmount.Y, 0);
                var centerVertex = FindOrCreateVertex(newCenterLocation, change);
                if (change.ErrorMsg != null) return;
                var newArea = new Area(centerVertex, vertices, original);
                // The replacement is validated before mAreas is touched, so an invalid result
                // leaves the collection unchanged.
                change.ErrorMsg = newArea.IsValid();
                if (change.ErrorMsg != null) return;
                mAreas.Modify(original, newArea, change);
                // The original object also receives the moved boundary, so code still holding the
                // original sees the new geometry.
                original.PrivateProjectSetBoundary(centerVertex, vertices);
                // Vertices the area stopped using no longer have an Area observer and are removed
                // here.
                CleanUpVertices(change);
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }

            /// <summary>
            /// Applies a set of vertex edits. A rename is applied directly. When a vertex's
            /// location changes, areas that are not customized vertex lists and use it are moved as
            /// a whole by the vertex's displacement. Customized areas instead get the vertex itself
            /// modified. Afterwards every area's boundary is rebuilt, unused vertices are cleaned
            /// up and the foundation is reset.
            /// </summary>
            public void ModifyVertices(ModificationSet<Vertex> verts, Change change)
            {
                Debugging.AssertObject(verts, "verts sent to area manager's ModifyVertices");

                // An empty set returns at once, so the foundation is not reset and nothing is
                // recorded in change.
                if (verts.Count < 1) return;

                // find base bags and areas that are not holes but use a changed vertex, and 
                // find holes that use a changed vertex. Move them so they won't change because 
                // they were based on a modified vertex. Save the move amounts in tups. Once
                // all the move amounts are known, do the actual move.
                var tups = new List<Tuple<Area, IPoint3D>>();
                foreach (var pair in verts)
                {
                    var orig = pair.Original;
                    var temp = pair.Template;
                    // Displacement of this vertex in the XY plane. For example, original (1,2) and
                    // template (4,6) give (3,4,0).
                    var mv = new Point3D(temp.X - orig.X, temp.Y - orig.Y, 0);
                    if (!orig.IsSameLocation(temp) || orig.Name != temp.Name)
                    {
                        if (orig.Name != temp.Name)
                        {
                            // If the name and location both changed and a customized area uses the
                            // vertex, Modify is called again below with the same pair.
                            mVertices.Modify(orig, temp, change);           // This property is independent of the rest
                            if (change.ErrorMsg != null) return;
                        }

                        // Customized vertex-list areas follow the vertex itself. Every other type
                        // of area is moved rigidly as a unit.
                        var usingBags = mAreas.Where(a => a.Type == Area.AreaType.CustomizedVertexList && a.UsesVertex(orig));
                        var usingHoles = mAreas.Where(a => a.Type != Area.AreaType.CustomizedVertexList && a.UsesVertex(orig));
                        foreach (var h in usingHoles)
                        {
                            // Only location changes queue a move. Each area is queued once, so if
                            // it uses several moved vertices, the displacement of the first one
                            // enumerated decides the move.
                            if (!orig.IsSameLocation(temp) && !tups.Any(tup => tup.Item1 == h))
                            {
                                tups.Add(new Tuple<Area, IPoint3D>(h, mv));
                            }
                        }

                        // if we actually use the vertex, do the change
                        if (usingBags.Count() > 0)
                        {
                            mVertices.Modify(orig, temp, change);
                            if (change.ErrorMsg != null) return;
                        }
                    }
                }
                // Moves run only after every pair is examined, so the UsesVertex checks above all
                // see the areas before any of them moved.
                if (tups.Count() > 0)
                {
                    foreach (var tup in tups)
                    {
                        MoveArea(tup.Item1, tup.Item2, change);
                        if (change.ErrorMsg != null) return;
                    }
                }
                
                // make sure all holes are still valid by redoing their boundaries
                foreach (var h in Areas)
                {
                    // Every area is checked, not only the moved ones, because a modified shared
                    // vertex can change any area that uses it.
                    if (!h.SetupBoundary())
                    {
                        change.ErrorMsg = "Modifying vertices created an invalid boundary";
                        return;
                    }
                }
                CleanUpVertices(change);
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }

            /// <summary>
            /// Gives the vertex the collection's next name and checks it first on its own, then
            /// against the collection. Only when both checks pass is it added to mVertices and
            /// recorded in change. When the collection check fails, newVert is returned as null.
            /// conflictingVert is set to null on every path.
            /// </summary>
            void InternalAddVertex(IPoint3D pt, Change change, out Vertex newVert, out Vertex conflictingVert)
            {
                Debugging.AssertCondition(pt != null && !pt.IsUndefined(), "bad pt sent to InternalAddVertex");
                var newName = mVertices.NextName();

                newVert = new Vertex(newName, pt);
                conflictingVert = null;
                change.ErrorMsg = newVert.IsValid();
                if (change.ErrorMsg == null)
                {
                    change.ErrorMsg = mVertices.Validate(newVert);

                    if (change.ErrorMsg == null)
                    {
                        mVertices.Add(newVert);
                        change.Add(newVert);
                    }
                    else
                    {
                        newVert = null;
                    }
                }
                // The foundation is rebuilt only when no error has been recorded.
                if (change.ErrorMsg == null) ResetFoundation();
            }

            /// <summary>
            /// Returns one entry per input point, in order. Points within nodal tolerance of each
            /// other map to the same vertex. The loop does not stop on error, so callers check
            /// change.ErrorMsg after the whole list.
            /// </summary>
            public List<Vertex> FindOrCreateVertices(IEnumerable<IPoint3D> pts, Change change)
            {
                var list = new List<Vertex>();

                foreach (var pt in pts)
                {
                    var v = FindOrCreateVertex(pt, change);
                    list.Add(v);
                }
                return list;
            }

            public Vertex FindOrCreateVertex(IPoint3D pt, Change change)
            {
                // Looks up an existing vertex within nodal tolerance first. A new vertex is
                // created only when none is found.
                Vertex v = mVertices.FirstAt(pt, mCriteria.NodalTolerance);
                if (v == null)
                {
                    InternalAddVertex(pt, change, out v, out var conflicting);
                    // Creating the vertex is expected to succeed here. The assertion only reports
                    // a failure; it does not change what is returned.
                    Debugging.AssertCondition(change.ErrorMsg == null && v != null && conflicting == null, "failed in FindOrCreateVertex");
                }
                return v;
            }

            /// <summary>
            /// A vertex counts as used only if at least one of its observers is an Area. Observers
            /// of other types do not keep it alive.
            /// </summary>
            private void CleanUpVertices(Change change)
            {
                // look for bags using each vertex, and if there's not one
                // then delete the vertex.
                foreach (var v in mVertices)
                {
                    int count = v.GetObservers().Where(obs => obs is Area).Count();
                    if (count == 0)  // not used by any bags? delete it then.
                    {
                        change.Remove(v);
                    }
                }
            }


            /// <summary>
            /// Builds a template for the next area. When DefaultPersistantProperties is off, it
            /// starts from a fresh Area. When it is on, it copies the last area, or starts fresh if
            /// there is none. In both cases it gets the next free name and a placeholder triangle
            /// with its center at the origin. The triangle's vertices are new objects that are not
            /// added to mVertices.
            /// </summary>
            public Area NextAreaTemplate
            {
                get
                {
                    Area area;
                    if (!DefaultPersistantProperties.BoolValue)
                    {
                        area = PreferenceArea();
                    }
                    else
                    {
                        var lastArea = mAreas.LastOrDefault();
                        area = lastArea == null ? PreferenceArea() : new Area(lastArea);
                    }
                    // The name is set after copying, so the template never keeps the last area's
                    // name.
                    area.Name = mAreas.NextName();
                    area.PrivateProjectSetBoundary(new Vertex(0, 0, "center"), new List<Vertex>()
                    {
                        new Vertex(-10, 0,"v1"),
                        new Vertex(10, 0, "v2"),
                        new Vertex( 5, 10, "v3"),
                    });
                    return area;
                }
            }

            static Area PreferenceArea()
            {
                return new Area();
            }

            /// <summary>
            /// The foundation is derived data. It is recomputed from the criteria, every area and
            /// the current concrete after each successful edit and after Read.
            /// </summary>
            public void ResetFoundation()
            {
                mFoundation.UpdateBoundary(mCriteria, Areas, Concrete);
            }

            public FoundationBoundary Foundation => mFoundation;

            public Concrete Concrete => mConcrete;

            /// <summary>
            /// Returns null on success, otherwise the material's validation message. An invalid
            /// material leaves mConcrete unchanged.
            /// </summary>
            public string ChangeMaterial(Concrete newMaterial)
            {
                Debugging.AssertObject(newMaterial, "newMaterial sent to ChangeMaterial");
                var msg = newMaterial.IsValid();
                if (msg == null)
                {
                    mConcrete = newMaterial;
                }
                return msg;
            }

            /// <summary>
            /// Check that data is in a valid state, returns a message for the first invalid object found, or null 
            /// if all objects are valid.
            /// </summary>
            public string ValidateAll()
            {
                // Collections are checked in mAllCollections order, so that order decides which
                // message comes back when several collections are invalid.
                foreach (var c in mAllCollections)
                {
                    var msg = c.IsValid();
                    if (msg != null) return msg;
                }

                return null;
            }

            public IEnumerable<IModelCollection> AllCollections => mAllCollections;

            /// <summary>
            /// Record layout: version marker, material, vertices, areas, then the same marker
            /// again. Read consumes the items in exactly this order.
            /// </summary>
            public void Write(System.IO.BinaryWriter stream)
            {
                stream.Write(20160620);
                MaterialFactory.Write(stream, mConcrete);
                mVertices.Write(stream);
                mAreas.Write(stream);
                stream.Write(20160620);
            }
            
            public void Read(System.IO.BinaryReader stream, IReadReference project)
            {
                // CheckVersion returns the stored version. Files older than the marker have no
                // material record, so they get Concrete.Default and no material is read.
                var version = ReadFile.CheckVersion(stream, "VAModel", 20160620);
                mConcrete = version < 20160620 ? (Concrete)Concrete.Default : (Concrete)MaterialFactory.Read(stream);
                mVertices.Read(stream, project);
                mAreas.Read(stream, project);
                // Confirms the trailing marker matches the leading one before the foundation is
                // rebuilt from the loaded areas.
                ReadFile.DoubleCheckVersion(stream, version);
                ResetFoundation();
            }

            /// <summary>
            /// Width is checked before height, so if both are bad only the width message is
            /// reported. For example, center (0,0), width 4 and height 2 give corners (-2,-1),
            /// (2,-1), (2,1) and (-2,1).
            /// </summary>
            public void AddRectangleBoundary(IPoint3D center, double width, double height, Change change)
            {
                if (width <= 0)
                {
                    change.ErrorMsg = "Rectangle width is not greater than zero";
                    return;
                }
                if (height <= 0)
                {
                    change.ErrorMsg = "Rectangle height is not greater than zero";
                    return;
                }
                
                var pts = new List<Point3D>();
                pts.Add(new Point3D(center.X - width / 2, center.Y - height / 2, 0));               // starting from lower left corner, counter-clockwise
                pts.Add(new Point3D(center.X + width / 2, center.Y - height / 2, 0));
                pts.Add(new Point3D(center.X + width / 2, center.Y + height / 2, 0));
                pts.Add(new Point3D(center.X - width / 2, center.Y + height / 2, 0));

                var vertices = FindOrCreateVertices(pts, change);
                if (change.ErrorMsg != null) return;
                var centerVertex = FindOrCreateVertex(center, change);
                if (change.ErrorMsg != null) return;
                var area = new Area(mAreas.NextName(), centerVertex, Area.AreaType.Rectangle, vertices);
                InternalAddArea(area, change);
            }

            /// <summary>
            /// A circle is stored as four points on its radius at 0, 90, 180 and 270 degrees, plus
            /// the Circle type. For example, center (1,1) with radius 2 gives about (3,1), (1,3),
            /// (-1,1) and (1,-1), within floating rounding.
            /// </summary>
            public void AddCircleBoundary(IPoint3D center, double radius, Change change)
            {
                if (radius <= 0)
                {
                    change.ErrorMsg = "Circle radius is not greater than zero";
                    return;
                }

                var pts = new List<Point3D>();
                double angle = 0;
                var delta = Math.PI / 2;                  // 2PI / 4 points
                for (int i = 0; i < 4; i++)
                {
                    pts.Add(new Point3D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle), 0));
                    angle += delta;
                }
                var vertices = FindOrCreateVertices(pts, change);
                if (change.ErrorMsg != null) return;
                var centerVertex = FindOrCreateVertex(center, change);
                if (change.ErrorMsg != null) return;
                var area = new Area(mAreas.NextName(), centerVertex, Area.AreaType.Circle, vertices);
                InternalAddArea(area, change);
            }

            /// <summary>
            /// Places the points evenly around the center, starting at angle (in radians) and
            /// stepping 2π/sides. For example, sides 3, radius 1 and angle 0 give (1,0),
            /// (-0.5,0.866) and (-0.5,-0.866). Two sides are accepted here and give two opposite
            /// points.
            /// </summary>
            public void AddEqualSidePolygonBoundary(IPoint3D center, double radius, int sides, double angle, Change change)
            {
                if (sides < 2)
                {
                    change.ErrorMsg = "Not enough sides for generation";
                    return;
                }
                if (radius <= 0)
                {
                    change.ErrorMsg = "Polygon radius is not greater than zero";
                    return;
                }

                var pts = new List<Point3D>();
                double ang = angle;
                var delta = 2 * Math.PI / sides;
                for (int i = 0; i < sides; i++)
                {
                    pts.Add(new Point3D(center.X + radius * Math.Cos(ang), center.Y + radius * Math.Sin(ang), 0));
                    ang += delta;
                }
                var vertices = FindOrCreateVertices(pts, change);
                if (change.ErrorMsg != null) return;
                var centerVertex = FindOrCreateVertex(center, change);
                if (change.ErrorMsg != null) return;
                var area = new Area(mAreas.NextName(), centerVertex, Area.AreaType.EqualSidedPolygon, vertices);
                InternalAddArea(area, change);
            }

            /// <summary>
            /// Lets area-creation code obtain shared vertices. The IChange is cast to Change with
            /// as, so it is expected to be a Change.
            /// </summary>
            IVertex IAreaCreationObserver.AddVertex(IPoint3D pt, IChange c)
            {
                var vertex = FindOrCreateVertex(pt, c as Change);
                return vertex;
            }

            void IAreaCreationObserver.AddHoleToBoundary(IPolygon3D hole, IChange c)
            {
                // The corner points become a new area through AddArea, and Map marks the result as
                // a hole.
                AddArea(hole.CornerPoints, c as Change).Map(h => h.IsHole = true);
            }
        }
        #endregion AreaModel

        #region GradeBeamCollection
        /// <summary>
        /// Grade beams collection. Validate rejects a new member that has the same two end nodes as
        /// an existing one in either direction, or that IsOverlapping reports as overlapping it.
        /// </summary>
        class GradeBeamCollection : ModelCollection<Member>
        {
            public GradeBeamCollection()
                : base("Grade Beam")
            {
            }

            protected override string Validate(Member member, Member newMember)
            {
                if ((member.Node1 == newMember.Node1 && member.Node2 == newMember.Node2) || (member.Node2 == newMember.Node1 && member.Node1 == newMember.Node2) || member.IsOverlapping(newMember))
                {
                    return "Members cannot overlap.";
                }
                return null;
            }

            /// <summary>
            /// When NameGradeBeamsByOrientation is set, the prefix comes from the member's
            /// orientation relative to vertDirection. For example, BeamX or RoofX gives "GBX".
            /// Orientations not listed keep NamePrefix.
            /// </summary>
            public string NextName(Member member, Cartesian vertDirection)
            {
                string prefix = NamePrefix;
                if (NameGradeBeamsByOrientation.BoolValue)
                {
                    switch (member.GetOrientation(vertDirection))
                    {
                        case Member.Orientation.Column:
                            prefix = "COL";
                            break;
                        case Member.Orientation.BeamX:
                        case Member.Orientation.RoofX:
                            prefix = "GBX";
                            break;
                        case Member.Orientation.BeamY:
                        case Member.Orientation.RoofY:
                            prefix = "GBY";
                            break;
                        case Member.Orientation.BeamZ:
                        case Member.Orientation.RoofZ:
                            prefix = "GBZ";
                            break;
                        case Member.Orientation.VBrace:
                        case Member.Orientation.HBrace:
                            prefix = "GB";
                            break;
                        default:
                            break;
                    }
                }
                return NextName(prefix);
            }

            /// <summary>
            /// The default prefix is read from the DefaultGradeBeamNamePrefix setting each time it
            /// is needed.
            /// </summary>
            protected override string DefaultPrefix => DefaultGradeBeamNamePrefix.Text;
        }
        #endregion GradeBeamCollection

        #region WallCollection
        /// <summary>
        /// Walls use the same overlap and end-node rules as grade beams, with W-based name
        /// prefixes.
        /// </summary>
        class WallCollection : ModelCollection<Member>
        {
            public WallCollection()
                : base("Wall")
            {
            }

            protected override string Validate(Member member, Member newMember)
            {
                if ((member.Node1 == newMember.Node1 && member.Node2 == newMember.Node2) || (member.Node2 == newMember.Node1 && member.Node1 == newMember.Node2) || member.IsOverlapping(newMember))
                {
                    return "Walls cannot overlap.";
                }
                return null;
            }

            /// <summary>
            /// Orientation-based prefixes apply only when NameWallsByOrientation is set. For
            /// example, BeamY or RoofY gives "WY".
            /// </summary>
            public string NextName(Member member, Cartesian vertDirection)
            {
                string prefix = NamePrefix;
                if (NameWallsByOrientation.BoolValue)
                {
                    switch (member.GetOrientation(vertDirection))
                    {
                        case Member.Orientation.Column:
                            prefix = "COL";
                            break;
                        case Member.Orientation.BeamX:
                        case Member.Orientation.RoofX:
                            prefix = "WX";
                            break;
                        case Member.Orientation.BeamY:
                        case Member.Orientation.RoofY:
                            prefix = "WY";
                            break;
                        case Member.Orientation.BeamZ:
                        case Member.Orientation.RoofZ:
                            prefix = "WZ";
                            break;
                        case Member.Orientation.VBrace:
                        case Member.Orientation.HBrace:
                            prefix = "W";
                            break;
                        default:
                            break;
                    }
                }
                return NextName(prefix);
            }

            protected override string DefaultPrefix => DefaultWallNamePrefix.Text;
        }
        #endregion WallCollection

        #region CompoundWallCollection
        class CompoundWallCollection : ModelCollection<CompoundWall>
        {
            public CompoundWallCollection()
                : base("Compound Wall")
            {
            }

            /// <summary>
            /// Two compound walls conflict only when they share the same center and type and also
            /// have either an equal width or an equal height.
            /// </summary>
            protected override string Validate(CompoundWall cw1, CompoundWall cw2)
            {
                if (cw1.Center == cw2.Center && cw1.Type == cw2.Type)
                {
                    if (cw1.ShapeWidth == cw2.ShapeWidth || cw1.ShapeHeight == cw2.ShapeHeight)
                    {
                        return "Compound walls cannot overlap.";
                    }
                }

                return null;
            }

            /// <summary>
            /// The name uses NamePrefix alone. The member and direction arguments do not affect it.
            /// </summary>
            public string NextName(Member member, Cartesian vertDirection)
            {
                string prefix = NamePrefix;

                return NextName(prefix);
            }

            protected override string DefaultPrefix => DefaultCompoundWallNamePrefix.Text;
        }
        #endregion CompoundWallCollection

        #region ModelCollection<T>
        /// <summary>
        /// Common base that exposes each managed collection through IModelCollection for
        /// whole-model validation and enumeration.
        /// </summary>
        abstract class ModelCollection<T> : ManagingCollection<T>, IModelCollection where T : StructureObject, new()
        {
            public ModelCollection(string typeName) : base(typeName)
            {
            }

            /// <summary>
            /// Exposes the items as a sequence of StructureObject. Derived collections can override
            /// which children are selectable.
            /// </summary>
            public virtual IEnumerable<StructureObject> SelectableChildren => this.Skip(0);
        }
        #endregion ModelCollection<T>

        #region NodeCollection
        /// <summary>
        /// Points collection. Any two nodes closer than the model's nodal tolerance are rejected as
        /// duplicates.
        /// </summary>
        class NodeCollection : ModelCollection<Node>
        {
            IModelCriteria mCriteria;
            public NodeCollection(IModelCriteria criteria) : base("Point")
            {
                Debugging.AssertObject(criteria, "criteria sent to PointCollection");
                mCriteria = criteria;
            }

            protected override string Validate(Node iObject, Node jObject)
            {
                // Does the i node connect to the j node.  If it does then they are thrown out.
                if (iObject.IsClose(jObject, mCriteria.NodalTolerance))
                {
                    return "Point locations must be unique.";
                }
                return null;
            }

            protected override string DefaultPrefix => DefaultNodeNamePrefix.Text;

            /// <summary>
            /// Uses the same tolerance as Validate, so a point Validate would reject as a duplicate
            /// is the kind of point Find returns a match for.
            /// </summary>
            public Node Find(IPoint3D pt)
            {
                return this.FirstAt(pt, mCriteria.NodalTolerance);
            }
        }
        #endregion NodeCollection

        #region VertexCollection
        /// <summary>
        /// Vertex collection with the same nodal-tolerance uniqueness rule as nodes. Names use the
        /// fixed prefix "V".
        /// </summary>
        class VertexCollection : ModelCollection<Vertex>
        {
            IModelCriteria mCriteria;
            public VertexCollection(IModelCriteria criteria) : base("Vertex")
            {
                Debugging.AssertObject(criteria, "criteria sent to VertexCollection");
                mCriteria = criteria;
            }

            protected override string Validate(Vertex iVert, Vertex jVert)
            {
                if (iVert.IsClose(jVert, mCriteria.NodalTolerance))
                {
                    return "Vertex locations must be unique.";
                }
                return null;
            }

            protected override string DefaultPrefix => "V";
        }
        #endregion VertexCollection

        #region DummyMemberSection
        /// <summary>
        /// Placeholder section that lets a stream containing a member-section record be read
        /// through.
        /// </summary>
        class DummyMemberSection : StructureObject
        {
            public DummyMemberSection() : base("section")
            {
            }

            /// <summary>
            /// Always valid, since it holds no data of its own to check.
            /// </summary>
            public override string IsValid() =>
                null;

            /// <summary>
            /// Reads the section record in full: version check, base fields with no project
            /// reference, the section body through ISectionFactory, then the trailing version
            /// check. The section that is read is not kept.
            /// </summary>
            public override void Read(System.IO.BinaryReader stream, IReadReference project)
            {
                var version = ReadFile.CheckVersion(stream, "MemberSection", 20140923);
                base.Read(stream, null);
                ISectionFactory.Read(stream);
                ReadFile.DoubleCheckVersion(stream, version);
            }
        }
        #endregion DummyMemberSection
    }
}
