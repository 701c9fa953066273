/*
 * Draws one foundation area, either a slab or a hole, as a WPF 3D visual in a line view or a
 * picture view, depending on the drawing quality. Shared static colours and brushes are rebuilt
 * from program preferences whenever the base graphics raise a preferences-changed event, and
 * lazily while the stored area size is still zero. Geometry comes from the area's outline worked
 * against every other area in the project: clipped by their outlines, joined by overlaps with
 * other slabs, and stripped of pieces lying inside holes. Each remaining piece is meshed in 2D and
 * extruded. Label and fly-over text follow the model filter switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

using IXRARIX.Data.Materials;

using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;

using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System.Collections.Immutable;
using IXRARIX.Core.Mesher;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class AreaVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Zero marks the statics as not yet loaded: InitializeClass and Preferences call
        /// UpdateStaticObjects while it is still zero, so a zero AreaThickness preference makes
        /// them reload on every call.
        /// </summary>
        private static int areaSize = 0;
        private static double opacity = 0.5;
        private static Color areaColor;
        private static Color areaHoleColor;
        private static Color areaHighlightColor;
        private static Color areaHighlightBorderColor;
        /// <summary>
        /// One instance is shared by all area visuals, and the Preferences getter swaps its brushes
        /// per area, so its contents reflect the last area that asked for it.
        /// </summary>
        private static PreferenceData areaPreferences;
        public static System.Windows.Media.Brush highlightBorderBrush;

        static void OnPreferencesChange(object sender, EventArgs args)
        {
            AreaVisual.UpdateStaticObjects(); 
        }

        /// <summary>
        /// The colours still hold their default values when this runs, so these first brushes only
        /// matter until UpdateStaticObjects replaces them with the preference colours.
        /// </summary>
        static AreaVisual()
        {
            areaPreferences = new PreferenceData(areaSize, new SolidColorBrush(areaColor), new SolidColorBrush(areaColor), opacity, new SolidColorBrush(areaHighlightColor), 0.5);
            highlightBorderBrush = new SolidColorBrush(areaHighlightBorderColor);
            // The handler is static, so the subscription lasts as long as the type rather than any
            // single visual.
            BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        /// <summary>
        /// Each call replaces areaPreferences and highlightBorderBrush with new objects, so a
        /// PreferenceData returned earlier keeps its old brushes. The slab colour feeds both the
        /// normal and the material brush, and the highlight fill and the highlight border use the
        /// same highlighted colour.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            areaSize = GraphicSizes.AreaThickness;
            areaColor = ProgramColors.SlabColorPreference.ColorValue.ToMediaColor();
            areaHoleColor = ProgramColors.AreaHoleColorPreference.ColorValue.ToMediaColor();
            areaHighlightColor = ProgramColors.HighlightedColorPreference.ColorValue.ToMediaColor(); ;
            areaHighlightBorderColor = ProgramColors.HighlightedColorPreference.ColorValue.ToMediaColor();
            areaPreferences = new PreferenceData(areaSize, new SolidColorBrush(areaColor), new SolidColorBrush(areaColor), opacity, new SolidColorBrush(areaHighlightColor), opacity); 
            highlightBorderBrush = new SolidColorBrush(areaHighlightBorderColor);
        }

        Area mArea;

        public AreaVisual(Area a, GraphicObjectLayer myLayer)
            : base(a, VisualObjectType.MODEL_OBJECT, myLayer)
        {
            mArea = a;
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            // Both fields refer to one VisualTransform object, so a centroid set through either
            // one is seen by both.
            pictureViewTransform = lineViewTransform;    // just for now
        }

        protected override void InitializeClass()
        {
            if (areaSize == 0) UpdateStaticObjects();
        }

        /// <summary>
        /// The returned brushes are recoloured for the area being asked about. For example, if a
        /// hole was drawn last, the normal brush holds the hole colour; a slab then differs from
        /// it, so new slab-coloured normal and material brushes at 0.5 opacity replace it, and the
        /// line brush shares the normal brush.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (areaSize == 0)
                    UpdateStaticObjects(); 
                if (mArea != null)
                {
                    var preferredColor = mArea.IsHole ? areaHoleColor : areaColor;
                    if (areaPreferences.NormalBrush.Color != preferredColor)
                    {
                        areaPreferences.NormalBrush = new SolidColorBrush(preferredColor);
                        areaPreferences.NormalBrush.Opacity = opacity;
                        if (areaPreferences.MaterialBrush == null || areaPreferences.MaterialBrush.Color != preferredColor)
                            areaPreferences.MaterialBrush = new SolidColorBrush(preferredColor);
                        areaPreferences.MaterialBrush.Opacity = opacity;
                        areaPreferences.LineBrush = areaPreferences.NormalBrush;
                    }
                }
                return areaPreferences;
            }
        }

        /// <summary>
        /// Rebuilds the children of the line-view or picture-view group from PictureDrawingMesh.
        /// With the shrink filter on, each drawing boundary is pulled in by 0.15 before meshing.
        /// </summary>
        private void CreateGeometry()
        {
            double shrink = 0;
            if (ModelFilter.Filter.ShowAreaShrink) shrink = 0.15;

            lineViewPlane = new GeometryModel3D();
            ClearPixelTransformations();

            // Both line-view qualities take this branch; every other quality, including picture
            // view, takes the else branch.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY
                    || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                lineViewVisuals.Children.Clear();
                var meshed = PictureDrawingMesh(shrink);
                // PictureDrawingMesh returns an empty list rather than null when it fails, so the
                // outline lines below are still drawn even when no mesh exists.
                if (meshed != null)
                {
                    MeshGeometry3D mg = new MeshGeometry3D();
                    // All meshes are merged into the single geometry mg, so the whole area becomes
                    // one plane model.
                    foreach (var mesh in meshed)
                    {
                        // The extrusion orientation comes from the first element boundary of each
                        // mesh, negated from its clockwise flag.
                        var boundary = mesh.FirstElementBoundary;
                        BaseVisual3D.MergeMeshGeometries(BaseVisual3D.CreateExtrudedMeshGeometry(
                                mesh.Nodes.Select(n => new System.Windows.Point(n.X, n.Y)).ToList(),
                                mesh.Elements.ToList(),
                                !boundary.HasClockwiseOrdering,
                                true, 0.01,
                                true, -0.005), ref mg);
                    }

                    SetMaterial(false);

                    lineViewPlane.Geometry = mg;
                    lineViewPlane.Material = base.Material;
                    lineViewPlane.BackMaterial = base.Material;

                    // The outline drawn is always the area's own outside boundary, even where the
                    // meshed pieces were clipped by other areas.
                    List<System.Windows.Media.Media3D.Point3D> pts = new List<System.Windows.Media.Media3D.Point3D>();
                    foreach (IPoint3D p in mArea.OutsideBoundary.CornerPoints)
                        pts.Add(new System.Windows.Media.Media3D.Point3D(p.X, p.Y, p.Z));

                    CreateLines(pts, BaseVisual3D.UnitLine, ref lineViewVisuals);

                    lineViewVisuals.Children.Add(lineViewPlane);
                    // The transform is applied to the group as a whole after the plane has been
                    // added.
                    lineViewVisuals.Transform = lineViewTransform.Transform;
                }
            }
            else
            {
                var meshList = PictureDrawingMesh(shrink);
                pictureViewVisuals.Children.Clear();
                // Each mesh becomes its own model, because the extrusion thickness is looked up
                // separately at the centroid of each piece.
                foreach (var mesh in meshList)
                {
                    var boundary = mesh.FirstElementBoundary;
                    GeometryModel3D guideModel = new GeometryModel3D();
                    var nodes = mesh.Nodes.Select(n => new System.Windows.Point(n.X, n.Y)).ToList();
                    double thickness = Thickness(boundary.Centroid);
                    guideModel.Geometry = BaseVisual3D.CreateExtrudedMeshGeometry(nodes, mesh.Elements.ToList(), !boundary.HasClockwiseOrdering, true, thickness, true, 0.0);
                    guideModel.Material = base.Material;
                    pictureViewVisuals.Children.Add(guideModel);
                }

                // The wireframe uses the area's own corners and spans from -thick/2 to +thick/2 in
                // Z around the mesh thickness. For example, a thickness of 0.6 gives Z from -0.3
                // to 0.3. Circle areas are flagged so the frame can be drawn as a circle.
                List<System.Windows.Point> corners = mArea.OutsideBoundary.CornerPoints.Select(p => new System.Windows.Point(p.X, p.Y)).ToList();
                double thick = mArea.Mesh.Thickness;
                
                AddWireFrame(new List<List<System.Windows.Point>> { corners },
                    new System.Windows.Media.Media3D.Point3D(0.0, 0.0, (-thick / 2.0)),
                    new System.Windows.Media.Media3D.Point3D(0.0, 0.0, ((thick / 2.0))),
                    new Core.Geometry.Vector3D(0.0, 1.0, 0.0), mArea.Type == VisualFoundation.Data.Structure.Area.AreaType.Circle, 4, true);
                pictureViewVisuals.Transform = pictureViewTransform.Transform;
            }
        }

        /// <summary>
        /// Holes get a fixed 0.5. Slabs ask the project's foundation for its thickness at the given
        /// point, using the overlap thickness type from the project criteria.
        /// </summary>
        private double Thickness(IPoint3D point)
        {
            if(mArea.IsHole)
            {
                return 0.5;
            }
            else
            {
                return VF.Controller.Project.Model.Foundation.Thickness(point, VF.Controller.Project.Criteria.OverlapThicknessType);
            }
        }

        /// <summary>
        /// The first side of the outside boundary gives the local direction used for label
        /// orientation and for the fly-over text.
        /// </summary>
        public static IVector3D GraphicsSpanDirection(Area a)
        {
            return a.OutsideBoundary.Side(0);
        }

        /// <summary>
        /// The geometry is built before the base refresh runs, and snap points are updated last,
        /// after the new geometry exists.
        /// </summary>
        protected override void RefreshGeometry()
        {
            CreateGeometry();
            base.RefreshGeometry();
            UpdateSnapPoints();
        }

        /// <summary>
        /// Both branches write the same centroid into the one shared VisualTransform. The geometry
        /// is rebuilt only for Everything, Shape or Position changes; other change types keep the
        /// existing children.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            Transform.Freeze();
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
                pictureViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);
            else
                lineViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);

            base.SetTransformation(type);

            if (type == ETGraphicChangeType.Everything ||
                type == ETGraphicChangeType.Shape ||
                type == ETGraphicChangeType.Position)
            {
                CreateGeometry();
            }
        }

        /// <summary>
        /// Yields at most one label, placed at the area centroid and aligned with the span
        /// direction, with one paragraph line per non-empty buffer. When both buffers are empty,
        /// the list is empty.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> textVisual = new List<GraphicText>();
                string buf1, buf2;

                GetAreaPropertyBuffers(out buf1, out buf2);

                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    GraphicText text = new GraphicText();

                    text.Vector = GraphicsSpanDirection(mArea);
                    System.Windows.Media.Media3D.Point3D p3 = new System.Windows.Media.Media3D.Point3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);

                    text.LineSpacing = 0.0;
                    text.Location3D = p3;

                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        text.Paragraph = new string[2];
                        text.Paragraph[0] = buf1;
                        text.Paragraph[1] = buf2;
                        textVisual.Add(text);
                    }
                    else if (buf1.Length > 0)
                    {
                        text.Paragraph = new string[1];
                        text.Paragraph[0] = buf1;
                        textVisual.Add(text);
                    }
                    else if (buf2.Length > 0)
                    {
                        text.Paragraph = new string[1];
                        text.Paragraph[0] = buf2;
                        textVisual.Add(text);
                    }
                }

                return textVisual;
            }
        }

        /// <summary>
        /// Items are offered to addToBuffers in a fixed order with a limit of 256 and a running
        /// sequence number; addToBuffers decides which buffer each item goes to. Holes can show
        /// only their name and gross area, while material, weight, thickness and subgrade appear
        /// only for slabs.
        /// </summary>
        private void GetAreaPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";

            int itemSeq = 1;

            ModelFilter mf = ModelFilter.Filter; ResultFilter rf = ResultFilter.Filter;
            {
                if (mf.ShowAreaName)
                {
                    string name = mArea.Name;
                    addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, name);
                }
                if (mf.ShowAreaArea)
                {
                    var val = "A(gross)=" + Unit.show(ETUnit.AREA_LARGE_UNIT, mArea.GrossArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, val);
                }
                if (!mArea.IsHole)
                {
                    if (mf.ShowAreaMaterial)
                    {
                        addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, Concrete.ShortName);
                    }
                    if (mf.ShowAreaWeight)
                    {
                        // The weight comes from the meshed area using the project concrete's
                        // Gamma.
                        var val = "W=" + Unit.show(ETUnit.FORCE_UNIT, mArea.MeshedWeight(Concrete.Gamma), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, val);
                    }
                    if (mf.ShowAreaThickness)
                    {
                        var t = "T=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mArea.Mesh.Thickness, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, t);
                    }
                    if (mf.ShowAreaSubgradeModulus)
                    {
                        var sg = "Subgrade=" + Unit.show(ETUnit.DENSITY_UNIT, mArea.SubgradeModulus, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        addToBuffers(ref buf1, ref buf2, 256, ref itemSeq, sg);
                    }
                }
            }
        }

        /// <summary>
        /// Always gives the name, gross area and local direction. A second line is added only for
        /// auto-meshed areas, listing the plate material and thickness for a slab or the word Hole
        /// for a hole.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string s = "Area: " + base.dataObject.Name + ", ";
                s += Unit.show(ETUnit.AREA_LARGE_UNIT, mArea.GrossArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                s += " Local Direction " + GraphicsSpanDirection(mArea).PrintVector(-1);
                if (mArea.AutoMeshPlates)
                {
                    if (!mArea.IsHole)
                        s += "\n Meshed Plates: Material " + Concrete.ShortName + ",  Thickness " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mArea.Mesh.Thickness, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    else s += "\n Hole";
                }
                return s;
            }
        }

        /// <summary>
        /// Reads the project model on every access, so a changed project concrete shows up on the
        /// next redraw.
        /// </summary>
        private Concrete Concrete => IXRARIX.VisualFoundation.Management.VF.Controller.Project.Model.Concrete;

        /// <summary>
        /// The pipeline runs as follows. This area's outline is clipped by every other outline. Its
        /// overlaps with other slabs are added. Location-duplicate pieces are dropped, along with
        /// pieces wholly inside another hole. Each remaining piece becomes a MeshArea with the
        /// other outlines it contains cut out. Pieces that fail to mesh are discarded. Any
        /// exception gives an empty list, so the area simply draws nothing.
        /// </summary>
        private IReadOnlyList<BasicMesh> PictureDrawingMesh(double shrinkFactor)
        {
            try
            {
                var otherAreas = VF.Controller.Project.Areas.Where(a => a != mArea);
                
                ImmutableList<IPolygon3D> otherHoles = otherAreas.Where(a => a.IsHole).Select(a => a.OutsideBoundary).ToImmutableList();
                ImmutableList<IPolygon3D> otherSlabs = otherAreas.Where(a => !a.IsHole).Select(a => a.OutsideBoundary).ToImmutableList();
                // Holes come before slabs, so ToFirstClip tries clipping against holes first.
                ImmutableList<IPolygon3D> otherBoundaries = (otherHoles).Concat(otherSlabs).ToImmutableList();

                var clipped = ClipBoundary(otherBoundaries);
                var overlaps = Overlaps(otherSlabs, otherHoles);
                var all = clipped.Concat(overlaps);

                return all.Distinct(IPolygon3DExtensions.LocationEqual).Where(boundary => !InAHole(boundary, otherHoles)).Select(boundary => MakeMeshArea(boundary, shrinkFactor, otherBoundaries)).Select(MeshIt).Where(mesh=>mesh!=null).ToImmutableList();
            }
            catch
            {
                return ImmutableList<BasicMesh>.Empty;
            }
        }

        /// <summary>
        /// A hole keeps its full outline unclipped; only slabs are cut by the other areas.
        /// </summary>
        private ImmutableList<IPolygon3D> ClipBoundary(ImmutableList<IPolygon3D> otherBoundaries)
        {
            var boundary = new[] { mArea.OutsideBoundary }.ToImmutableList();
            return mArea.IsHole ? boundary : Clip(boundary, otherBoundaries);
        }

        /// <summary>
        /// Applies one clip at a time until no clip changes the list, and returns the last list
        /// produced.
        /// </summary>
        static ImmutableList<IPolygon3D> Clip(ImmutableList<IPolygon3D> boundary, ImmutableList<IPolygon3D> holes)
        {
            return WorkWhileChanging(boundary, x => ToFirstClip(x, holes));
        }

        /// <summary>
        /// Returns after the first outline that a clip changes, so a null result means no outline
        /// changed and ends the WorkWhileChanging loop. An empty clip result removes that piece
        /// entirely.
        /// </summary>
        static ImmutableList<IPolygon3D> ToFirstClip(ImmutableList<IPolygon3D> boundary, ImmutableList<IPolygon3D> holes)
        {
            foreach (var hole in holes)
            {
                foreach (var bound in boundary)
                {
                    var clippedBounds = Clip(bound, hole);
                    if (clippedBounds != null)
                    {
                        return UpdateBoundary(boundary, bound, clippedBounds);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This has three results. When clipping is required and the pieces change the area, it
        /// returns those pieces. When b contains a, it returns an empty list, so a is removed.
        /// Otherwise it returns null, meaning no change.
        /// </summary>
        static ImmutableList<IPolygon3D> Clip(IPolygon3D a, IPolygon3D b)
        {
            List<Polygon3D> addedPolys;
            var operation = Polygon3DClipper.Default.HoleOrClip(a, b, out addedPolys);
            if (operation == Polygon3DClipper.ClipHoleResult.ClippingRequired)
            {
                if (SignificantChange(a, addedPolys))
                    return ImmutableList.CreateRange<IPolygon3D>(addedPolys);
            }
            else if (Polygon3DClipper.Default.IsPolygonContained(b, a, true))
            {
                return ImmutableList<IPolygon3D>.Empty;
            }
            return null;
        }

        

        /// <summary>
        /// Compares the outline area with the summed area of the pieces at a tolerance of 0.01. For
        /// example, 100 against pieces summing to 60 counts as a change, while 100 against 100 does
        /// not, and the clip is then ignored.
        /// </summary>
        static bool SignificantChange(IPolygon3D one, IEnumerable<IPolygon3D> two)
        {
            var a = one.Area;
            var b = two.Sum(p => p.Area);
            return !a.EqualsWithTolerance(b, 0.01);
        }

        /// <summary>
        /// Builds a new list and removes only the first equal occurrence of the replaced outline;
        /// the input list is left as it was.
        /// </summary>
        static ImmutableList<IPolygon3D> UpdateBoundary(ImmutableList<IPolygon3D> current, IPolygon3D remove, ImmutableList<IPolygon3D> add)
        {
            return current.ToImmutableList().Remove(remove).AddRange(add);
        }

        /// <summary>
        /// Merges pairs repeatedly until no pair merges. For example, with holes h1, h2 and h3
        /// where only h1 and h2 overlap, the first pass gives [h3, m], and the next pass finds no
        /// merge and stops.
        /// </summary>
        private ImmutableList<IPolygon3D> MergeHoles(ImmutableList<IPolygon3D> shapes)
        {
            return WorkWhileChanging(shapes, ToFirstMerge);
        }

        private ImmutableList<IPolygon3D> ToFirstMerge(ImmutableList<IPolygon3D> shapes)
        {
            for (int i = 0; i < shapes.Count; ++i)
            {
                var a = shapes[i];
                for (int j = i + 1; j < shapes.Count; ++j)
                {
                    var b = shapes[j];
                    var merged = Merge(a, b);
                    if (merged != null)
                    {
                        // Both inputs are removed and the merged shape is appended, so the list
                        // shrinks by one on each merge.
                        return shapes.ToImmutableList().Remove(a).Remove(b).Add(merged);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first polygon returned by a successful merge is kept.
        /// </summary>
        static IPolygon3D Merge(IPolygon3D a, IPolygon3D b)
        {
            List<Polygon3D> polys;
            if (Polygon3DClipper.Default.Merge(a, b, out polys, true))
            {
				return polys.First();
            }
            return null;
        }

        /// <summary>
        /// Stops when the worker returns null and returns the last non-null list. If the first call
        /// already returns null, the initial list comes back unchanged.
        /// </summary>
        static ImmutableList<IPolygon3D> WorkWhileChanging(ImmutableList<IPolygon3D> initial,Func<ImmutableList<IPolygon3D>,ImmutableList<IPolygon3D>> worker)
        {
            ImmutableList<IPolygon3D> last = null;
            ImmutableList<IPolygon3D> work = initial;
            while(work!=null)
            {
                last = work;
                work = worker(last);
            }
            return last;
        }

        /// <summary>
        /// The first parameter receives only the other slabs. For a slab, each intersection with
        /// another slab is then clipped by the holes; a hole gets no overlap pieces.
        /// </summary>
        ImmutableList<IPolygon3D> Overlaps(ImmutableList<IPolygon3D> otherBoundaries, ImmutableList<IPolygon3D> otherHoles)
        {
            if (!mArea.IsHole)
                return Intersect(mArea.OutsideBoundary,otherBoundaries).Map(intersections => Clip(intersections,otherHoles));
            else
                return ImmutableList<IPolygon3D>.Empty;
        }

        static ImmutableList<IPolygon3D> Intersect(IPolygon3D boundary,ImmutableList<IPolygon3D> otherBoundaries)
        {
            return otherBoundaries.SelectMany(area=>Intersect(boundary,area)).ToImmutableList();
        }

        /// <summary>
        /// A failed intersection gives an empty list, so that pair adds nothing.
        /// </summary>
        static ImmutableList<IPolygon3D> Intersect(IPolygon3D b1,IPolygon3D b2)
        {
            List<Polygon3D> intersections;
            if(Polygon3DClipper.Default.Intersect(b1,b2,out intersections))
            {
                return ImmutableList.CreateRange<IPolygon3D>(intersections);
            }
            return ImmutableList<IPolygon3D>.Empty;
        }

        /// <summary>
        /// True only when some hole contains the whole boundary; partly covered pieces stay.
        /// </summary>
        static bool InAHole(IPolygon3D boundary, ImmutableList<IPolygon3D> holes)
        {
            return holes.Any(hole => Polygon3DClipper.Default.IsPolygonContained(hole, boundary, true));
        }

        /// <summary>
        /// The list passed in holds every other outline, slabs as well as holes. Any of them lying
        /// inside this piece is cut out after overlapping ones are merged into one hole.
        /// </summary>
        private MeshArea MakeMeshArea(IPolygon3D boundary, double shrinkFactor, ImmutableList<IPolygon3D> holes)
        {
            var area = MakeMeshArea(boundary, shrinkFactor);
            var innerHoles = holes.Where(h => area.BoundaryContains(h)).ToImmutableList();

            foreach (var hole in MergeHoles(innerHoles))
            {
                area.AddHole(hole);
            }

            return area;
        }

        /// <summary>
        /// The outline is shrunk only for a non-zero factor. A clockwise outline is reversed on a
        /// new Polygon3D built from it, so each MeshArea gets a non-clockwise boundary carrying
        /// this area's ID and name.
        /// </summary>
        MeshArea MakeMeshArea(IPolygon3D boundary, double shrinkFactor)
        {
            return (shrinkFactor.IsZero() ? boundary : boundary.Shrink(shrinkFactor))
                    .Map(shrunk => {
                        IPolygon3D ordered = !shrunk.HasClockwiseOrdering ? shrunk : new Polygon3D(shrunk).Tee(p => p.ReverseCorners());
                        return ordered.Map(bndry => new MeshArea(mArea.ID, mArea.Name, bndry, null, 1.0));
                    });
        }

        /// <summary>
        /// A successful mesh is frozen before it is wrapped. When the mesher fails, the result is
        /// null, and PictureDrawingMesh filters it out.
        /// </summary>
        static BasicMesh MeshIt(MeshArea area)
        {
            Core.Mesher.Mesh mesh;
            if (Mesher2D.Mesh(area, out mesh))
            {
                mesh.Freeze();
                return BasicMesh.TryConstruct(mesh);
            }
            return null;
        }
    }
}
