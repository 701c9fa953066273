/*
 * Draws a grade beam's analysis result as a deformed shape made of nDivisions straight segments,
 * each with its own VisualTransform. SetupGeometry samples the member at evenly spaced ratios,
 * adds amplified displacements and computes how far each picture-view segment must be stretched at
 * bends. RefreshGeometry builds extruded section meshes in picture view, or unit-line strips in
 * line view, then reapplies any stored contour values through SetTexture. The result values also
 * feed the extreme-value label in Text and the hover summary in FlyOverText. The static division
 * count is shared by every instance and must match the length of the arrays passed to SetTexture.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows;

using IXRARIX.UI.Graphics;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.VisualFoundation.Management;


namespace IXRARIX.VisualFoundation.Graphics
{
    using VisualFoundation;
    using VisualFoundation.Data.Results;
    using Point3D = System.Windows.Media.Media3D.Point3D;
    using Vector3D = System.Windows.Media.Media3D.Vector3D;

    public class GradeBeamResultVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Number of segments along the beam, so SetupGeometry creates nDivisions + 1 section
        /// points. It is shared by all instances; it starts at 10 and is replaced from
        /// GraphicSizes.ResultMemberDivisions whenever preferences change.
        /// </summary>
        public static int nDivisions;
        static bool classHasBeenInitialized = false;

        VisualFoundation.Data.Results.MemberResult mResult;
        VisualFoundation.Data.Structure.Member mMember;
        /// <summary>
        /// Contour coordinates stored by SetTexture, one per section point. RefreshGeometry
        /// reapplies them after the meshes are rebuilt.
        /// </summary>
        double[] mTextures = null;
        /// <summary>
        /// Displaced section points in model coordinates, ordered from ratio 0 to ratio 1. Text
        /// also reads the first and last entries.
        /// </summary>
        List<Point3D> sectionOffsets = new List<Point3D>();
        /// <summary>
        /// Length, per segment, by which picture-view segments are stretched at their interior ends
        /// so that neighbouring segments meet at bends.
        /// </summary>
        double[] tipExtension;
        List<VisualTransform> lineTransforms = new List<VisualTransform>();
        List<VisualTransform> pictureTransforms = new List<VisualTransform>();

        /// <summary>
        /// Value and unit shown by the Text label; they stay at their defaults until SetExtreme is
        /// called.
        /// </summary>
        double mExtremeValue;
        ETUnit mExtremeUnit;
        double mLastDisplacementAmplification;

        /// <summary>
        /// Rereads the division count on every preference change, so meshes built afterwards use
        /// the new value.
        /// </summary>
        static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        static GradeBeamResultVisual()
        {
            // Default used until UpdateStaticObjects first reads the preference.
            nDivisions = 10;
            BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        public static void UpdateStaticObjects()
        {
            nDivisions = GraphicSizes.ResultMemberDivisions;
        }

        public GradeBeamResultVisual(MemberResult mr, GraphicObjectLayer layer)
            : base(mr, VisualObjectType.RESULT_OBJECT, layer)
        {
            mResult = mr;
            mMember = mResult.ModelObject;

            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);
            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
        }

        /// <summary>
        /// Reads the preference once per class, not once per instance; later updates come through
        /// the preferences event.
        /// </summary>
        protected override void InitializeClass()
        {
            if (!classHasBeenInitialized)
            {
                UpdateStaticObjects();
            }
            classHasBeenInitialized = true;
        }

        /// <summary>
        /// Returns the preference object shared with GradeBeamVisual. It first replaces the normal
        /// brush and line brush when the configured member color has changed, so results follow the
        /// member color.
        /// </summary>
        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                if (mMember != null)
                {
                    Color c = GradeBeamVisual.memberColor;
                    // Check if the Color Changed
                    if (GradeBeamVisual.memberPreferences.NormalBrush.Color != c)
                    {
                        GradeBeamVisual.memberPreferences.NormalBrush = new SolidColorBrush(c);
                        GradeBeamVisual.memberPreferences.LineBrush = GradeBeamVisual.memberPreferences.NormalBrush;
                    }
                }

                return GradeBeamVisual.memberPreferences;
            }
        }

        public string MemberName
        {
            get { return mMember.Name; }
        }

        /// <summary>
        /// Swaps in new result data without rebuilding. A non-member result leaves mResult null,
        /// and later geometry or text calls would then fail.
        /// </summary>
        public override void UpdateResult(Data.Results.Result r)
        {
            mResult = r as MemberResult;
            dataObject = r;
        }

        /// <summary>
        /// Anchors the model offset at the start of the member center line. It then fills
        /// sectionOffsets and tipExtension for the current displacement amplification and empties
        /// both visual groups so that RefreshGeometry can rebuild them.
        /// </summary>
        void SetupGeometry()
        {
            Point3D nodeLocation = MemberCenterLineLocation(mMember, 0, false);
            modelOffset.X = nodeLocation.X;
            modelOffset.Y = nodeLocation.Y;
            modelOffset.Z = nodeLocation.Z;

            double factor = DisplacementAmplificationFactor;

            sectionOffsets.Clear();
            // Uses ratios i/nDivisions, so with 10 divisions the ratios are 0, 0.1, ... 1.0 and
            // there are 11 points.
            for (int i = 0; i <= nDivisions; i++)
            {
                double ratio = (double)i / (double)nDivisions;
                Core.Geometry.Point3D p = mMember.OffsetPointAtRatio(ratio);
                // Line view flattens the undeformed position onto Z = 0, but the vertical
                // displacement dz is still added below.
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
                {
                    p.Z = 0;
                }
                double dx = mResult.ValueAtRatio(MemberDisplacement.GlobalDX, ratio);
                double dy = mResult.ValueAtRatio(MemberDisplacement.GlobalDY, ratio);
                double dz = mResult.ValueAtRatio(MemberDisplacement.GlobalDZ, ratio);

                Point3D p3D = new Point3D(p.X + dx * factor, p.Y + dy * factor, p.Z + dz * factor);
                // Lifts every point by 0.5 in Z.
                p3D.Z += .5;
                sectionOffsets.Add(p3D);
            }

            // Figure out Angles between sections (Perpendicular to Local X)
            double[] tipAngles = new double[nDivisions];
            // Gives each segment an angle from the member's local X axis in the range 0 to pi/2.
            // Clamping the cosine keeps Math.Acos from returning NaN through rounding, and it
            // makes any segment pointing backwards count as perpendicular.
            for (int i = 0; i < nDivisions; i++)
            {
                Core.Geometry.Vector3D sectionDir = new Core.Geometry.Vector3D(sectionOffsets[i + 1].X - sectionOffsets[i].X, sectionOffsets[i + 1].Y - sectionOffsets[i].Y, sectionOffsets[i + 1].Z - sectionOffsets[i].Z);
                sectionDir.Normalize();
                double dotCos = mMember.LocalX.Dot(sectionDir);
                if (dotCos < 0)
                    dotCos = 0;
                else if (dotCos > 1)
                    dotCos = 1;
                tipAngles[i] = Math.Acos(dotCos);
            }

            // For each segment, takes the larger bend to either neighbour and extends by half the
            // section size times its tangent. With Width 2 and a bend of 0.1 rad, the extension is
            // 1 * tan(0.1), about 0.1. The end segments have one neighbour, so they fall back to
            // their own absolute angle on the open side.
            double maxWidth = Math.Max(mMember.Width, mMember.Height);
            tipExtension = new double[nDivisions];
            for (int i = 0; i < nDivisions; i++)
            {
                double angle1 = tipAngles[i];
                if (i > 0)
                    angle1 = tipAngles[i] - tipAngles[i - 1];

                double angle2 = tipAngles[i];
                if (i < nDivisions - 1)
                    angle2 = tipAngles[i + 1] - tipAngles[i];

                double angle = Math.Max(Math.Abs(angle1), Math.Abs(angle2));
                tipExtension[i] = maxWidth / 2 * Math.Tan(angle);
            }

            // Records the amplification these points were built with.
            mLastDisplacementAmplification = factor;
            pictureViewVisuals.Children.Clear();
            lineViewVisuals.Children.Clear();
        }

        /// <summary>
        /// Rebuilds every segment visual from freshly computed section points. Which branch runs
        /// depends on DrawingQuality, and only the group for that quality is refilled.
        /// </summary>
        protected override void RefreshGeometry()
        {
            SetupGeometry();
            Transform.Freeze();
            switch (DrawingQuality)
            {
                case GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY:
                    {
                        // Apply the Transform for this visuals
                        pictureTransforms.Clear();

                        // create section visuals
                        for (int i = 0; i < nDivisions; i++)
                        {
                            Point3D p1 = sectionOffsets[i], p2 = sectionOffsets[i + 1];
                            Vector3D dir = new Vector3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
                            dir.Normalize();

                            double tipExtensionHeight = tipExtension[i];

                            // Only interior ends are stretched. The start of the first segment and
                            // the end of the last one stay on the true beam ends, so the beam does
                            // not grow past its length.
                            if (i > 0)
                            {
                                p1.X -= tipExtensionHeight * dir.X;
                                p1.Y -= tipExtensionHeight * dir.Y;
                                p1.Z -= tipExtensionHeight * dir.Z;
                            }

                            if (i < nDivisions - 1)
                            {
                                p2.X += tipExtensionHeight * dir.X;
                                p2.Y += tipExtensionHeight * dir.Y;
                                p2.Z += tipExtensionHeight * dir.Z;
                            }

                            // Each transform is also registered in additionalVisualTransforms by
                            // CreateTransformation. pictureTransforms[i] is later matched to mesh
                            // i.
                            pictureTransforms.Add(CreateTransformation(p1, p2));
                        }

                        // make mesh
                        Model3DGroup grp = new Model3DGroup();

                        // Create outline mesh
                        MemberShapeController.ShapeOutlineData outline = MemberShapeController.GetOutlineInformation(mMember, 0);

                        for (int i = 0; i < nDivisions; i++)
                        {
                            MeshGeometry3D mesh;
                            // Only the outer two segments use the capped outline mesh, which
                            // closes the beam ends. Interior segments are open tubes and would
                            // otherwise put caps inside the beam.
                            if ((i == 0) || (i == nDivisions - 1))
                                // this is the first or the last division
                                mesh = outline.MeshGeometryWithEnds;
                            else
                                mesh = outline.MeshGeometryWithoutEnds;

                            MeshGeometry3D final = new MeshGeometry3D();
                            Point3DCollection vertices = new Point3DCollection();
                            Vector3DCollection normals = new Vector3DCollection();
                            Int32Collection indices = new Int32Collection();

                            // Rebuilds the outline as unshared triangles with one flat normal
                            // each, which gives faceted shading. Triangles for which
                            // TryConstructPolygon3D returns null are left out.
                            for (int j = 0; j < mesh.TriangleIndices.Count / 3; j++)
                            {
                                int index = 3 * j;
                                Point3D v1 = mesh.Positions[mesh.TriangleIndices[index]], v2 = mesh.Positions[mesh.TriangleIndices[index + 1]], v3 = mesh.Positions[mesh.TriangleIndices[index + 2]];
                                var polygon = Polygon3D.TryConstructPolygon3D(new List<IPoint3D>{new IXRARIX.Core.Geometry.Point3D(v1.X, v1.Y, v1.Z),
                                                            new IXRARIX.Core.Geometry.Point3D(v2.X, v2.Y, v2.Z),
                                                            new IXRARIX.Core.Geometry.Point3D(v3.X, v3.Y, v3.Z)});
                                if (polygon != null)
                                {                                                                        
                                    Vector3D normal = new Vector3D(polygon.Normal.X, polygon.Normal.Y, polygon.Normal.Z);
                                    normal.Normalize();

                                    vertices.Add(v1);
                                    vertices.Add(v2);
                                    vertices.Add(v3);

                                    normals.Add(normal);
                                    normals.Add(normal);
                                    normals.Add(normal);

                                    // The indices point at the three vertices just added, so they
                                    // match the new vertex list even when earlier triangles were
                                    // dropped.
                                    indices.Add(vertices.Count - 3);
                                    indices.Add(vertices.Count - 2);
                                    indices.Add(vertices.Count - 1);
                                }
                            }
                            final.TriangleIndices = indices;
                            final.Positions = vertices;
                            final.Normals = normals;

                            GeometryModel3D gm = new GeometryModel3D();
                            gm.Geometry = final;
                            gm.Material = Material;
                            // Each segment gets its own transform, so the same outline mesh is
                            // stretched and oriented to fit each segment.
                            gm.Transform = pictureTransforms[i].Transform;
                            grp.Children.Add(gm);
                        }

                        pictureViewVisuals.Children.Clear();
                        pictureViewVisuals.Children.Add(grp);
                    }
                    break;
                default:
                    // create the transforms and the geometry
                    lineViewVisuals.Children.Clear();
                    lineTransforms.Clear();
                    for (int i = 0; i < nDivisions; i++)
                    {
                        // Line-view segments are lengthened at both ends by a small fraction of
                        // the larger of the segment length and the section size, so that
                        // neighbouring strips overlap.
                        Point3D p1 = sectionOffsets[i], p2 = sectionOffsets[i + 1];
                        Vector3D dir = new Vector3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
                        double length = Math.Max(dir.Length, Math.Max(mMember.Height, mMember.Width));
                        dir.Normalize();

                        // The fraction grows with the displacement factor. With DisplacementFactor
                        // 0.05 it is 0.0033, and with a length of 3 each end moves 0.0099 along
                        // the segment.
                        double shrinkMultipilier = 0.001;

                        if (ResultFilter.Filter.DisplacementFactor >= 0.01)
                            shrinkMultipilier = 0.0033;
                        if (ResultFilter.Filter.DisplacementFactor >= 0.1)
                            shrinkMultipilier = 0.0075;
                        if (ResultFilter.Filter.DisplacementFactor >= 1)
                            shrinkMultipilier = 0.01;

                        double shrinkValue = shrinkMultipilier * length;
                        p1.X -= shrinkValue * dir.X; p1.Y -= shrinkValue * dir.Y; p1.Z -= shrinkValue * dir.Z;
                        p2.X += shrinkValue * dir.X; p2.Y += shrinkValue * dir.Y; p2.Z += shrinkValue * dir.Z;

                        VisualTransform vt = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);
                        // Registered like the picture-view transforms, and also kept in
                        // lineTransforms so that UpdateSelection can reach it.
                        additionalVisualTransforms.Add(vt);

                        // The shrink display setting applies only to the first and last strips.
                        bool shrinkEnd = ResultFilter.Filter.ShowGradeBeamShrink && (i == 0 || i == nDivisions - 1);
                        vt.UpdateLineLocation(p1, p2, GradeBeamVisual.SectionToMemberLocalY(mMember), false, shrinkEnd, 1);

                        GeometryModel3D line = new GeometryModel3D();

                        MeshGeometry3D mg = new MeshGeometry3D();
                        // Every strip shares the UnitLine positions and indices and is sized only
                        // by its transform. SetTexture relies on the first half of these positions
                        // being the start end.
                        mg.Positions = UnitLine.Positions;
                        mg.TriangleIndices = UnitLine.TriangleIndices;
                        line.Geometry = mg;
                        line.Material = Material;
                        line.Transform = vt.Transform;

                        lineViewVisuals.Children.Add(line);
                        lineTransforms.Add(vt);
                    }
                    break;
            }

            // The new meshes have no texture coordinates, so stored contour values are put back
            // here.
            if (mTextures != null && mGradientBrush != null)
                SetTexture(mTextures, null);

            base.RefreshGeometry();
        }

        /// <summary>
        /// Builds a shape-line transform from p1 to p2, oriented by the member's local Y computed
        /// from its two nodes, and registers it with the base class.
        /// </summary>
        protected VisualTransform CreateTransformation(Point3D p1, Point3D p2)
        {
            VisualTransform vt = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            additionalVisualTransforms.Add(vt);

            vt.UpdateLineLocation(p1, p2, GradeBeamVisual.CalculateSectionToMemberLocalY(mMember, mMember.Node1, mMember.Node2), false, ResultFilter.Filter.ShowGradeBeamShrink, 1);
            return vt;
        }

        /// <summary>
        /// Left empty because RefreshGeometry creates all segment transforms.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type) {/*Do Nothing*/}

        /// <summary>
        /// Maps one contour value per section point onto texture X, with Y fixed at 0.5. An array
        /// of the wrong length is ignored. When a brush is given, the values are clamped to 0.01
        /// through 0.99 in the caller's array, stored in mTextures, and the brush is applied at the
        /// end.
        /// </summary>
        public void SetTexture(double[] values, Brush brush = null)
        {
            if (values.Length != nDivisions + 1)
                return;

            if (brush != null)
            {
                mTextures = new double[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] < .01)
                        values[i] = .01;
                    if (values[i] > .99)
                        values[i] = .99;
                    mTextures[i] = values[i];
                }
            }

            // Draw Texture Only for these Scenarios
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
            {
                // Does nothing unless the picture-view group holds one mesh per division, as built
                // by RefreshGeometry.
                if (pictureViewVisuals.Children.Count < 1)
                    return;

                Model3DGroup visual = pictureViewVisuals.Children[0] as Model3DGroup;
                if (visual == null)
                    return;

                if (visual.Children.Count != nDivisions)
                    return;

                System.Windows.Point[] points = null;
                for (int i = 0; i < nDivisions; i++)
                {
                    // Picture view reads the stored mTextures, not the values argument.
                    Point p1 = new Point(mTextures[i], .5), p2 = new Point(mTextures[i + 1], .5);

                    GeometryModel3D model = visual.Children[i] as GeometryModel3D;
                    if (model != null)
                    {
                        MeshGeometry3D mesh = model.Geometry as MeshGeometry3D;
                        if (mesh != null)
                        {
                            int n = mesh.Positions.Count;
                            if (points == null)
                                points = new System.Windows.Point[n];
                            for (int j = 0; j < n; j++)
                            {
                                Point3D v = mesh.Positions[j];
                                // Vertices at local Z = 0 take the segment's start value and all
                                // other vertices take the end value, so the color changes linearly
                                // along each segment.
                                if (v.Z == 0)
                                    points[j] = p1;
                                else
                                    points[j] = p2;
                            }
                            mesh.TextureCoordinates = new PointCollection(points);
                        }
                    }
                }
            }
            else
            {
                // Line view uses the values argument directly and expects exactly one strip per
                // division.
                if (lineViewVisuals.Children != null && lineViewVisuals.Children.Count != nDivisions)
                    return;

                for (int i = 0; i < nDivisions; i++)
                {
                    Point p1 = new Point(values[i], .5), p2 = new Point(values[i + 1], .5);

                    GeometryModel3D model = lineViewVisuals.Children[i] as GeometryModel3D;
                    if (model != null)
                    {
                        MeshGeometry3D mesh = model.Geometry as MeshGeometry3D;
                        if (mesh != null)
                        {
                            int n = mesh.Positions.Count;
                            List<System.Windows.Point> points = new List<System.Windows.Point>();
                            // First half of the points with Left texture coordinates
                            points.AddRange(Enumerable.Repeat(p1, n / 2));
                            // Second half of the points with Right texture coordinates
                            points.AddRange(Enumerable.Repeat(p2, n / 2));

                            mesh.TextureCoordinates = new PointCollection(points);
                        }
                    }
                }
            }

            if (brush != null)
                ReplaceNormalBrush(brush);
        }

        /// <summary>
        /// Stores the value and unit for the Text label; nothing is redrawn here.
        /// </summary>
        public void SetExtreme(double max, ETUnit unit)
        {
            this.mExtremeUnit = unit;
            this.mExtremeValue = max;
        }

        /// <summary>
        /// Returns one label with the extreme value, placed above the middle of the chord from the
        /// first to the last section point. It is produced only when a result type and extreme
        /// labels are enabled, and, in highlight mode, only for a selected object. The label list
        /// is empty otherwise.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> texts = new List<GraphicText>();
                if (ResultFilter.GradeBeamResultType.None != ResultFilter.Filter.GradeBeamResult && ResultFilter.Filter.GradeBeamResultExtremeLabels)
                {
                    if (!Filter.HighLightViewMode || dataObject.IsSelected)
                    {
                        GraphicText t = new GraphicText();
                        Core.Geometry.Vector3D l1 = new Core.Geometry.Vector3D(this.sectionOffsets[nDivisions].X - this.sectionOffsets[0].X, this.sectionOffsets[nDivisions].Y - this.sectionOffsets[0].Y, this.sectionOffsets[nDivisions].Z - this.sectionOffsets[0].Z);
                        t.Vector = l1;
                        t.Paragraph = new string[1];
                        t.Paragraph[0] = Unit.show(mExtremeUnit, mExtremeValue, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);

                        double height = 0;
                        // In picture view, the label height clears half of the boundary mesh
                        // thickness at the member start. It is placed 6 above that, or at 6 when
                        // there is no boundary.
                        if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y) && DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
                            height = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness;

                        t.Location3D = new Point3D(sectionOffsets[0].X + l1.X / 2, sectionOffsets[0].Y + l1.Y / 2, height / 2 + 6);
                        texts.Add(t);
                    }
                }
                return texts;
            }
        }
        /// <summary>
        /// Applies the selection state to the transform list of the current drawing quality, then
        /// refreshes the material.
        /// </summary>
        public override void UpdateSelection()
        {
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
            {
                foreach (VisualTransform vt in lineTransforms)
                    vt.UpdateSelection(dataObject.IsSelected);
            }
            else
            {
                foreach (VisualTransform vt in pictureTransforms)
                    vt.UpdateSelection(dataObject.IsSelected);
            }

            SetMaterial(false);
        }

        /// <summary>
        /// Lists each result type's min --&gt; max range under the member name, or a single value
        /// when min equals max. With no result type selected, every non-stress result is listed;
        /// otherwise only the selected one is. Ranges that are zero at both ends are left out.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string result = "Grade Beam: " + mResult.MemberName;
                foreach (ResultFilter.GradeBeamResultType type in Enum.GetValues(typeof(ResultFilter.GradeBeamResultType)))
                {
                    if (type != ResultFilter.GradeBeamResultType.None)
                    {
                        // Finds the display name by the position of the type among the converter's
                        // values. This assumes the keys and values enumerate in matching order.
                        int indx = ResultFilter.mGradeBeamResultConverter.Values.ToList().IndexOf(type);
                        string name = ResultFilter.mGradeBeamResultConverter.Keys.ToList()[indx];
                        ETUnit unit;
                        double[] range = GetResultRange(type, out unit);
                        bool valid = false;

                        if (ResultFilter.Filter.GradeBeamResult == ResultFilter.GradeBeamResultType.None)
                        {
                            // Only Check Displacement if no result is Specified
                            if (unit != ETUnit.STRESS_UNIT)
                                valid = true;
                        }
                        else if (ResultFilter.Filter.GradeBeamResult == type)
                            valid = true;

                        if (valid)
                        {
                            if (!(DoubleUtility.IsZero(range[0]) && DoubleUtility.IsZero(range[1])))
                            {
                                if (DoubleUtility.Equals(range[0], range[1]))
                                    result += "\n " + name + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                                else
                                    result += "\n " + name + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " --> " + Unit.show(unit, range[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Maps a result type to its member result component and display unit and returns its range
        /// as [min, max]. A type not handled here throws.
        /// </summary>
        double[] GetResultRange(ResultFilter.GradeBeamResultType rt, out ETUnit unit)
        {
            unit = ETUnit.UNITLESS_UNIT;

            ResultRange range;
            switch (rt)
            {
                case ResultFilter.GradeBeamResultType.Dz:
                    range = mResult.GetRange(MemberDisplacement.GlobalDZ);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
                    break;
                case ResultFilter.GradeBeamResultType.Mz:
                    range = mResult.GetRange(MemberForce.Mz);
                    unit = ETUnit.MOMENT_UNIT;
                    break;
                case ResultFilter.GradeBeamResultType.Vy:
                    range = mResult.GetRange(MemberForce.Vy);
                    unit = ETUnit.FORCE_UNIT;
                    break;
                case ResultFilter.GradeBeamResultType.Mx:
                    range = mResult.GetRange(MemberForce.Mx);
                    unit = ETUnit.MOMENT_UNIT;
                    break;
                default:
                    throw new IXRARIXException("Add new VAResultFilter.MemberResultType?");
            }
            return new Double[] { range.Min, range.Max };
        }

        /// <summary>
        /// Sets the recorded amplification to -1.
        /// </summary>
        public void Reset() { mLastDisplacementAmplification = -1; }
    }
}
