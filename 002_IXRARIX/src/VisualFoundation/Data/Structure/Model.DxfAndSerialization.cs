/*
 * Brings DXF drawings into the foundation model, turning CAD entities into slabs, piers, piles,
 * vertices, walls and grade beams, and writes and reads the model to and from a binary stream.
 * ImportDxf scans the file for counts and passes them to the import control so the user can choose
 * entity types. It then fetches the chosen entities, converts each point with Point3DTodxf and
 * hands it to the model's Add methods. After these adds it reads change.ErrorMsg through
 * ReportErrorsAndExit, which shares the mShowImportMessages flag with the import loop. Write and
 * Read must handle the sub-model collections in the same order, and Read skips blocks that only
 * older file versions contain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.TwoD;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Utility.DXFSupport;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public partial class Model : IReadonlyModel
    {
        #region DXF Tools and helpers
        /// <summary>
        /// Divides each coordinate by mCoordinateScale, optionally trades Y and Z with X negated,
        /// then adds the insertion offset. Example: p=(10,20,30), scale 2, swap on gives
        /// (-5,15,10); with insert (1,2,3) that becomes (-6,18,12). With swap off the same input
        /// gives (5,10,15)+(1,2,3) = (6,12,18).
        /// </summary>
        private static Point3D Point3DTodxf(IPoint3D p, double mCoordinateScale, bool mSwapYZ, IPoint3D insert = null) //converts a 3d point into DXF coordinates Y-up or z-up as controlled by SwapYandZ
        {
            Debugging.AssertCondition(mCoordinateScale > 0, "Zero or negative coordinate scale in DXF Export");
            var pp = new Point3D(0, 0, 0);
            // A scale of zero or less leaves the point at the origin, so only the insertion offset
            // is applied.
            if (mCoordinateScale > 0)
            {
                pp.X = p.X / mCoordinateScale;
                if (mSwapYZ)
                {
                    pp.Y = p.Z / mCoordinateScale;
                    pp.Z = p.Y / mCoordinateScale;
                    // Exchanging two axes reverses handedness; negating X turns it back into a
                    // right-handed system.
                    pp.X *= -1;
                }
                else
                {
                    pp.Y = p.Y / mCoordinateScale;
                    pp.Z = p.Z / mCoordinateScale;
                }
            }
            // The insertion point is added after scaling, so it is taken in output units and is
            // not divided by the scale.
            if (insert != null)
            {
                if (mSwapYZ)
                {
                    // The offset goes through the same axis exchange and X negation as the point,
                    // so it moves the result along the same directions as the drawing.
                    pp.X -= insert.X;
                    pp.Z += insert.Y;
                    pp.Y += insert.Z;
                }
                else
                {
                    pp.X += insert.X;
                    pp.Y += insert.Y;
                    pp.Z += insert.Z;
                }
            }
            return pp;
        }
        /// <summary>
        /// Returns true only when there is an error, messages are still enabled and the user
        /// answers No. Answering Yes turns messages off, so from then on every error returns false
        /// and the import keeps going without further prompts.
        /// </summary>
        private bool ReportErrorsAndExit(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                if (mShowImportMessages)
                {
                    var res = System.Windows.MessageBox.Show("Import error: " + error + "\r\n  Continue anyway (further messages will be suppressed)?", "VisualFoundation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning);
                    if (res == System.Windows.MessageBoxResult.No)
                        return true;
                    mShowImportMessages = false;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs the import in two passes: a count pass for the control's dialog, then an entity
        /// pass limited to the types the user enabled. Slabs are added first, then piers, piles,
        /// vertices, walls and grade beams, each using the element picked on the control as its
        /// template.
        /// </summary>
        public void ImportDxf(string filePath, IDXFImportControl control, Change change)  //note: as written, function has no idea of structure of DXF model so cannot meaningfully form slabs out of objects other than POLYLINEs
        {
            Debugging.AssertObject(control, "import dxf control is not defined");
            // A missing file is reported through change.ErrorMsg, and the method returns without
            // throwing.
            if (!File.Exists(filePath))
            {
                change.ErrorMsg = "The requested dxf file could not be found.";
                return;
            }
            List<CadFileInformation> layerInfo; Point3D bounds, min;
            try
            {
                // First pass: per-layer information plus the drawing's extent and minimum corner,
                // which the control shows before the user chooses what to import.
                DXFSupport.Instance.GetCadFileCounts(filePath, out layerInfo, out bounds, out min);
            }
            catch (IXRARIXException e) // a file that isn't ASCII DXF (a DWG, a binary DXF)
            {
                change.ErrorMsg = e.Message;
                return;
            }
            control.SetInitialCounts(layerInfo, bounds, min);
            // If the user cancels, the method returns before any object is added.
            if (!control.CollectInput())
                return;
            var points = new List<Tuple<Point3D, string>>();
            var points2 = new List<Tuple<Point3D, string>>();
            var points3 = new List<Tuple<Point3D, string>>();
            var lines = new List<Tuple<Line3D, string>>();
            var lines2 = new List<Tuple<Line3D, string>>();
            var lines3 = new List<Tuple<Line3D, string>>();
            var lines4 = new List<Tuple<Line3D, string>>();
            var polygons = new List<Tuple<Polygon3D, string>>();
            var polygons2 = new List<Tuple<Polygon3D, string>>();
            var polygons3 = new List<Tuple<Polygon3D, string>>();
            var polygons4 = new List<Tuple<Polygon3D, string>>();
            // Second pass: each boolean selects whether that entity kind is read into the matching
            // out list. Layer selection and the number of segments for arcs and circles are passed
            // as well.
            DXFSupport.Instance.GetCadObjects(filePath, control.ImporPierPoints, out points, control.ImportPilePoints, out points2, control.ImportVertices, out points3, control.ImportWallLines, out lines, control.ImportGradeBeamLines, out lines2, control.ImportWallArcs, out lines3, control.ImportGradeBeamArcs, out lines4, control.ImportSlabCircles, out polygons, control.ImportSlabEllipse, out polygons2, control.ImportSlabPolylines, out polygons3, control.ImportSlabSolids, out polygons4, control.ImportLayers, control.ArcCircleSegments);
            // Reset for every import so a suppression chosen during an earlier import does not
            // carry over.
            mShowImportMessages = true;
            var swap = control.SwapYandZ;
            var sc = control.UnitFactor;
            var area = control.Slab;
            // Default slab name prefix. With layer naming on, each slab's prefix gets its layer
            // name appended.
            this.SetSmartNamePrefix(typeof(Area), area.Name); //  could be better than "Slab"
            // Slabs are added in this order: circles, ellipses, solids, then closed polylines.
            // After each one the error left by AddArea is checked, and a No from the user ends the
            // import.
            foreach (var i in polygons)  //CIRCLE
            {
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Area), area.Name + i.Item2);
                var pts = i.Item1.CornerPoints;
                // Select is lazy, so the conversion runs only when AddArea enumerates the points.
                var polypts = pts.Select(p => Point3DTodxf(p, sc, swap, control.InsertionPoint));
                AddArea(polypts, area, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            foreach (var i in polygons2)  //ELLIPSE
            {
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Area), area.Name + i.Item2);
                var pts = i.Item1.CornerPoints;
                var polypts = pts.Select(p => Point3DTodxf(p, sc, swap, control.InsertionPoint));
                AddArea(polypts, area, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            foreach (var i in polygons4)  //SOLID
            {
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Area), area.Name + i.Item2);
                var pts = i.Item1.CornerPoints;
                var polypts = pts.Select(p => Point3DTodxf(p, sc, swap, control.InsertionPoint));
                AddArea(polypts, area, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            foreach (var i in polygons3)  //closed polylines
            {
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Area), area.Name + i.Item2);
                var pts = i.Item1.CornerPoints;
                var polypts = pts.Select(p => Point3DTodxf(p, sc, swap, control.InsertionPoint));
                AddArea(polypts, area, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            var pier = control.PointPier;
            // The pier prefix is changed only when there are piers to add.
            if (points.Count > 0)
                this.SetSmartNamePrefix(typeof(Pier), pier.Name);
            foreach (var i in points)
            {
                // The check comes before each add, so it reacts to the message left by the step
                // before, not by the pier about to be added.
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
                var p = Point3DTodxf(i.Item1, sc, swap, control.InsertionPoint);
                AddPier(p, change, pier);
            }
            var pile = control.PointPile;
            if (points2.Count > 0)
                this.SetSmartNamePrefix(typeof(Pile), pile.Name);
            foreach (var i in points2)
            {
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
                var p = Point3DTodxf(i.Item1, sc, swap, control.InsertionPoint);
                AddPile(p, change, pile);
            }
            foreach (var i in points3)
            {
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
                var p = Point3DTodxf(i.Item1, sc, swap, control.InsertionPoint);
                // Imported vertices are placed at the converted point, and no other object is
                // built from them.
                mAreaModel.FindOrCreateVertex(p, change); //find or create vertex never adds duplicates so save to just call in hopes of greating the vertexes labeled as vertexes
            }
            var wall = control.Wall;
            // Walls set their prefix directly on mWalls. Orientation naming is turned off during
            // the wall loops, so the imported walls take the prefix instead, and it is turned back
            // on afterward.
            mWalls.NamePrefix = wall.Name;
            NameWallsByOrientation.BoolValue = false;
            foreach (var i in lines)
            {
                if (control.UserLayerNames)
                    mWalls.NamePrefix = wall.Name + i.Item2;
                // Each wall runs from the entity's StartPoint to its EndPoint, and both points are
                // converted the same way.
                AddWall(Point3DTodxf(i.Item1.StartPoint, sc, swap, control.InsertionPoint), Point3DTodxf(i.Item1.EndPoint, sc, swap, control.InsertionPoint), wall, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            // Entries from wall arcs go through the same single-segment AddWall call as plain
            // lines.
            foreach (var i in lines3)
            {
                if (control.UserLayerNames)
                    mWalls.NamePrefix = wall.Name + i.Item2;
                AddWall(Point3DTodxf(i.Item1.StartPoint, sc, swap, control.InsertionPoint), Point3DTodxf(i.Item1.EndPoint, sc, swap, control.InsertionPoint), wall, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            NameWallsByOrientation.BoolValue = true;
            var gradeBeam = control.GradeBeam;
            mGradeBeams.NamePrefix = gradeBeam.Name;
            // Grade beams follow the same pattern as walls: orientation naming is turned off for
            // the loops and turned back on after them.
            NameGradeBeamsByOrientation.BoolValue = false;
            foreach (var i in lines2)
            {
                // The per-layer prefix is set on the collection whose DataType is Member, through
                // SetSmartNamePrefix.
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Member), gradeBeam.Name + i.Item2);
                AddGradeBeam(Point3DTodxf(i.Item1.StartPoint, sc, swap, control.InsertionPoint), Point3DTodxf(i.Item1.EndPoint, sc, swap, control.InsertionPoint), gradeBeam, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            foreach (var i in lines4)
            {
                if (control.UserLayerNames)
                    this.SetSmartNamePrefix(typeof(Member), gradeBeam.Name + i.Item2);
                AddGradeBeam(Point3DTodxf(i.Item1.StartPoint, sc, swap, control.InsertionPoint), Point3DTodxf(i.Item1.EndPoint, sc, swap, control.InsertionPoint), gradeBeam, change);
                if (ReportErrorsAndExit(change.ErrorMsg))
                    return;
            }
            NameGradeBeamsByOrientation.BoolValue = true;
        }
        #endregion
        #region Serialization
        /// <summary>
        /// Writes the version number before and after the sub-models, and Read checks both.
        /// Changing the order of these writes requires the same change in Read.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(20180510);
            mAreaModel.Write(stream);
            mNodes.Write(stream);
            mGradeBeams.Write(stream);
            mWalls.Write(stream);
            mPiles.Write(stream);
            mPiers.Write(stream);
            mCompoundWalls.Write(stream);
            stream.Write(20180510);
        }
        
        public void Read(BinaryReader stream, ReadReference project)
        {
            // Returns the version stored in the file, and the checks below use it to skip blocks
            // that only older layouts contain.
            int ver = ReadFile.CheckVersion(stream, "VAModel", 20180510);
            mAreaModel.Read(stream, project);
            // The project's footing material is taken from the concrete just read, before the
            // other collections are read.
            project.FootingMaterial = mAreaModel.Concrete;
            mNodes.Read(stream, project);
            // Files older than 20160613 hold a member-section collection after the nodes and
            // another after the grade beams. Each is read into a throwaway collection only to move
            // the stream forward.
            if(ver<20160613)
                new DataCollection<DummyMemberSection>().Read(stream, project);
            mGradeBeams.Read(stream, project);
            if(ver<20160613)
                new DataCollection<DummyMemberSection>().Read(stream, project);
            mWalls.Read(stream, project);
            // Files older than 20180510 hold two empty collections between walls and piles, and
            // these are consumed here.
            if (ver < 20180510)
            {
                EatEmptyCollection(stream);
                EatEmptyCollection(stream);
            }
            mPiles.Read(stream, project);
            mPiers.Read(stream, project);
            // Compound walls exist only in files from 20180510 on. For older files mCompoundWalls
            // keeps whatever it held before Read.
            if (ver >= 20180510)
                mCompoundWalls.Read(stream, project);
            // Checks the trailing version marker written by Write, which confirms the stream is
            // aligned at the end.
            ReadFile.DoubleCheckVersion(stream, ver);
        }
        /// <summary>
        /// Eats data associated with collection serialization including the version.
        /// This is a helper method created specifically for deserialization of dummy
        /// data associated with collections of datatype DummyMemberSection, which
        /// succesfully reads a single collection count.
        /// </summary>
        /// <param name="stream">Target BinaryReader that the events are taking place on</param>
        private static void EatEmptyCollection(BinaryReader stream)
        {
            // Reads a fixed sequence and ignores the counts. This lines up only if the collection
            // was written with no entries; any entries would leave the stream out of step.
            stream.ReadInt32(); //version
            stream.ReadInt32(); //count
            stream.ReadInt32(); //sub count
            stream.ReadString(); //name
            stream.ReadBoolean(); //selected
            stream.ReadBoolean(); //locked
            stream.ReadInt32(); //Line Label
            stream.ReadInt32(); //Line Label
        }
        #endregion

        /// <summary>
        /// Registers each object from AllSelectableObjects in a fresh ReadReference through
        /// SetObject.
        /// </summary>
        public ReadReference BuildReadReference()
        {
            var project = new ReadReference();
            AllSelectableObjects.ToList().ForEach(p => project.SetObject(p));
            return project;
        }

        #region IReadonlyModel methods
        /// <summary>
        /// When no collection matches the type, nothing changes.
        /// </summary>
        void SetSmartNamePrefix(Type objectType, string prefix)
        {
            var col = GetCollection(objectType);
            if (col != null)
                col.NamePrefix = prefix;
        }
        /// <summary>
        /// Returns 0 when no collection handles the type.
        /// </summary>
        public int MaxNameIndex(Type objectType, string prefix)
        {
            var col = GetCollection(objectType);
            if (col != null)
                return col.MaxNameIndex(prefix);
            return 0;
        }
        IModelCollection GetCollection(Type dataType)
        {
            // Matches on exact type equality, so a derived type does not find its base type's
            // collection. The first match wins.
            return mAllCollections.FirstOrDefault(c => c.DataType == dataType);
        }

        public IEnumerable<Member> AllMembers
        {
            get
            {
                // Lazily yields grade beams, then walls, then every member in each compound wall's
                // WallModel.
                return GradeBeams.Concat(Walls).Concat(CompoundWalls.SelectMany(c => c.WallModel));
            }
        }

        /// <summary>
        /// Returns null when there is no foundation or no usable overlap. An all-boundaries load
        /// gets every mesh area. Otherwise the first constant-properties mesh area is clipped to
        /// the load's full area, and the holes of both are cut out.
        /// </summary>
        public IEnumerable<IMeshArea> AreaLoadGeometryGenerator(AreaLoad areaLoad)
        {
            if (Foundation == null)
                return null;
            if (areaLoad.Type == AreaLoad.AreaLoadType.AllBoundariesLoad)
                return Foundation.MeshAreas;
            if (areaLoad.Type != AreaLoad.AreaLoadType.AllBoundariesLoad && areaLoad.FullArea == null)
                return null;
            // Only the first constant-properties mesh area is used as the clipping region.
            var elementMesh = Foundation.ConstantPropertiesMeshAreas?.FirstOrDefault();
            if (elementMesh == null)
                return null;
            // Intersect returns false when the two boundaries do not overlap, and the method then
            // returns null.
            if (Polygon3DClipper.Default.Intersect(elementMesh.Boundary, areaLoad.FullArea.Boundary, out var relevantArea))
            {
                // Subtract returns each resulting outer boundary paired with the holes that fall
                // inside it; each pair becomes one MeshArea.
                var holes = Polygon3DClipper
                    .Default
                    .Subtract(relevantArea, elementMesh.Holes.Concat(areaLoad.FullArea.Holes).ToList());
                if (holes == null) return null;
                var result = new List<MeshArea>();
                foreach ((var boundary, var intersectingHoles) in holes)
                {
                    var newMeshArea = new MeshArea(boundary);
                    foreach (var intersectingHole in intersectingHoles)
                        newMeshArea.AddTrustWorthyHole(intersectingHole);
                    result.Add(newMeshArea);
                }
                return result;
            }
            else
                return null;
        }
        #endregion
        #region AreaModel stuff

        /// <summary>
        /// Rejects a pier that lies within the nodal tolerance of another pier. New piers get names
        /// starting with "C" unless another prefix is set.
        /// </summary>
        class PierCollection : ModelCollection<Pier>
        {
            IModelCriteria mCriteria;
            public PierCollection(IModelCriteria criteria)
                : base("Pier")
            {
                Debugging.AssertObject(criteria, "criteria sent to PierCollection");
                mCriteria = criteria;
            }
            protected override string Validate(Pier iCol, Pier jCol)
            {
                if (iCol.IsClose(jCol, mCriteria.NodalTolerance))
                    return "Pier locations must be unique.";
                return null;
            }
            protected override string DefaultPrefix => "C";
        }

        /// <summary>
        /// Same rule as piers, with tolerance-based uniqueness, and the default name prefix "P".
        /// </summary>
        class PileCollection : ModelCollection<Pile>
        {
            IModelCriteria mCriteria;
            public PileCollection(IModelCriteria criteria)
                : base("Pile")
            {
                Debugging.AssertObject(criteria, "criteria sent to PileCollection");
                mCriteria = criteria;
            }
            protected override string Validate(Pile iPile, Pile jPile)
            {
                if (iPile.IsClose(jPile, mCriteria.NodalTolerance))
                    return "Pile locations must be unique.";
                return null;
            }
            protected override string DefaultPrefix => "P";
        }

        /// <summary>
        /// Every pair of areas is accepted because areas may overlap. The default prefix comes from
        /// the DefaultAreaNamePrefix setting when a name is needed.
        /// </summary>
        class AreaCollection : ModelCollection<Area>
        {
            public AreaCollection()
                : base("Area")
            {
            }
            protected override string Validate(Area iObject, Area jObject)  //different areas can overlap
            {
                return null;
            }
            protected override string DefaultPrefix => DefaultAreaNamePrefix.Text;
        }

        partial class AreaModel
        {
            readonly VertexCollection mVertices;
            readonly AreaCollection mAreas;
            readonly IEnumerable<IModelCollection> mAllCollections;
            readonly IModelCriteria mCriteria;
            Concrete mConcrete;

            readonly FoundationBoundary mFoundation;

            public AreaModel(IModelCriteria criteria)
            {
                mAreas = new AreaCollection();
                mVertices = new VertexCollection(criteria);
                mCriteria = criteria;
                // Both areas and vertices appear in mAllCollections, so collection-wide operations
                // see both.
                mAllCollections = new List<IModelCollection> { mAreas, mVertices };
                // Falls back to Concrete.Default when the path is missing or the found material is
                // not Concrete.
                mConcrete = MaterialDatabase.DB.MaterialFromPath("IXRARIX\\Concrete\\Concrete (F'c = 4 ksi)") as Concrete ?? Concrete.Default;
                mFoundation = new FoundationBoundary();
            }

            public IReadOnlyList<Area> Areas => mAreas;

            /// <summary>
            /// The center and boundary points are snapped to existing vertices or create new ones.
            /// The mesh thickness is applied only when it reaches the reinforcement's minimum slab
            /// thickness; otherwise the area's own default stays.
            /// </summary>
            public void AddArea(IPoint3D center, IEnumerable<IPoint3D> areaPoints, Area.AreaType type, double meshThickness, Change change)
            {
                Vertex centerVertex = FindOrCreateVertex(center, change);
                List<Vertex> outsideBoundaryVertices = FindOrCreateVertices(areaPoints, change);
                var newArea = new Area(mAreas.NextName(), centerVertex, type, outsideBoundaryVertices);
                if (meshThickness >= newArea.SlabReinforcement.MinimumSlabThickness)
                    newArea.Mesh.Thickness = meshThickness;
                InternalAddArea(newArea, change);
            }
            public void AddArea(IEnumerable<IPoint3D> areaPoints, Area template, Change change)
            {
                List<Vertex> outsideBoundaryVertices = FindOrCreateVertices(areaPoints, change);
                var newArea = new Area(mAreas.NextName(), outsideBoundaryVertices, template);
                InternalAddArea(newArea, change);
            }
            /// <summary>
            /// Returns the new area even when validation rejected it, so callers must check
            /// change.ErrorMsg to know whether it was added.
            /// </summary>
            public Area AddArea(IEnumerable<IPoint3D> areaPoints, Change change)
            {
                List<Vertex> outsideBoundaryVertices = FindOrCreateVertices(areaPoints, change);
                var newArea = new Area(mAreas.NextName(), outsideBoundaryVertices);
                InternalAddArea(newArea, change);
                return newArea;
            }
            /// <summary>
            /// Runs the area's own check, then the collection check, and adds the area only if both
            /// pass. The foundation boundary is rebuilt only on success.
            /// </summary>
            void InternalAddArea(Area area, Change change)
            {
                change.ErrorMsg = area.IsValid();
                if (change.ErrorMsg == null)
                {
                    change.ErrorMsg = mAreas.Validate(area);
                    if (change.ErrorMsg == null)    //must be in 2d and does not conflict with existing name. Mild simplification to just skip name test until name is set
                    {                                         
                        // Counts the corners that no existing area hits. A corner inside two areas
                        // still counts as covered.
                        int nInOutsideBoundary = 0;                                 //when overlapping areas are joined, it appears so far that some glitches can occur.  
                        foreach (var p in area.OutsideBoundary.CornerPoints)
                        {
                            int nnInMesh = 0;
                            foreach (var a in mAreas)
                            {
                                if (a.HitTest(p) != ETAreaHit.NO_HIT)
                                    ++nnInMesh;
                            }
                            if (nnInMesh == 0)
                                ++nInOutsideBoundary;
                        }
                        // Example: slab A (IsHole false) exists and B, with every corner inside A,
                        // is added next, so B becomes a hole. A later C inside B takes the
                        // opposite of B's flag only if B is still the last area, and then C is not
                        // a hole.
                        if (nInOutsideBoundary == 0)
                        {
                            // A fully covered area takes the opposite of the hole flag of the
                            // last added area. When there are no areas at all,
                            // the flag is set to true.
                            bool trivialHole = true;    //this area is a trivial hole (one entirely contained by another) if its boundary lies within the mesh formed by previously added areas
                            if (mAreas.Count() > 0)     
                                trivialHole = !mAreas.Last().IsHole;
                            area.IsHole = trivialHole;
                        }
                        mAreas.Add(area);
                        change.Add(area);
                    }
                }
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }
            /// <summary>
            /// When the template's perimeter was changed without using vertices, its control points
            /// are snapped to vertices first. The second argument tells ModifyOutsideBoundary
            /// whether the area type changed. Vertices left unused are then removed, and the
            /// foundation is rebuilt if no error occurred.
            /// </summary>
            public void ModifyArea(Area original, Area template, Change change)  //replaces original with template and cleans up vertices left behind
            {
                if (template.NotUserVertexPolygon)  //fixes changes from templates that result from functions that alter perimeter of area without involving vertices. Did not pursue way to take corrective action in V_I_Area itself (sure preferable generally) because work best done in model
                {
                    var points = template.GetControlPoints();
                    var outsideBoundaryVertices = FindOrCreateVertices(points, change);
                    template.ModifyOutsideBoundary(outsideBoundaryVertices, original.Type != template.Type);
                }
                mAreas.Modify(original, template, change);
                CleanUpVertices(change);
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }
            /// <summary>
            /// Batch form of ModifyArea: every template is fixed up first, then all pairs are
            /// modified together, followed by one cleanup and one foundation rebuild.
            /// </summary>
            public void ModifyAreas(ModificationSet<Area> areas, Change change)
            {
                foreach (var pair in areas)
                {
                    if (pair.Template.NotUserVertexPolygon)  //fixes changes from templates that result from functions that alter perimeter of area without involving vertices
                    {
                        var points = pair.Template.GetControlPoints();
                        var outsideBoundaryVertices = FindOrCreateVertices(points, change);
                        pair.Template.ModifyOutsideBoundary(outsideBoundaryVertices, pair.Original.Type != pair.Template.Type);
                    }
                }
                mAreas.Modify(areas, change);
                CleanUpVertices(change);
                if (change.ErrorMsg == null)
                {
                    ResetFoundation();
                    change.Modify(mFoundation);
                }
            }
            /// <summary>
            /// Changes only the stored areas: it does no vertex snapping, no cleanup and no
            /// foundation rebuild.
            /// </summary>
            public void ModifyAreaReinforcement(ModificationSet<Area> areas, Change change)
            {
                mAreas.Modify(areas, change);
            }

            public void MergeAreas(Change change) //merges areas viewed as having same height
            {
                // Merger gets the vertex lookup and the control-point change handler so merged
                // boundaries reuse vertices within the nodal tolerance.
                Merger.Merge(mVertices, mAreas, mCriteria.NodalTolerance, FindOrCreateVertex, Vertex_ControlPointsChanged, change);
            }

            public IReadOnlyList<Vertex> Vertices => mVertices;

            public int AreasAt(Vertex v, bool countSubRegions)
            {
                // Counts areas for which PerpendicularPointOnBoundary reports InBoundary for this
                // vertex.
                return mAreas.Count(a => a.PerpendicularPointOnBoundary(v) == Area.PointContainment.InBoundary);
            }
            public void AddVertex(double x, double y, double z, Change change)
            {
                // A single vertex is wrapped in a one-element array so it goes through the same
                // AddVertices path as a batch.
                var newVertex = new Point3D(x, y, z);
                AddVertices(new[] { newVertex }, change);
            }
        }

        #endregion

    }
}
