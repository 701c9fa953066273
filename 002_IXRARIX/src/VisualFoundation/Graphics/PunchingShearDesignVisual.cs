/*
 * Draws a punching shear group's boundary and provides static helpers that turn member sections
 * into 2D outlines, extruded meshes and wireframe points. PunchingShearDesignVisual keeps its
 * thickness, colors and preferences in static fields that are rebuilt on the preferences-changed
 * event. It builds its lines lazily in UpdatePolygon: a flat outline for line-quality drawing, or
 * a box spanning the slab thickness for picture quality. Update clears both groups so
 * UpdatePolygon rebuilds them, while refresh and some transformation changes only fill groups that
 * are still empty. MemberShapeController rotates a section's outlines and holes into 2D point
 * lists with two frozen extruded meshes, and WireFramePoints turns those outlines, optionally
 * offset outward, into start/end point pairs along a line.
 */
using System;
using System.Collections.Generic;
using IXRARIX.UI.Utilities;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.UI.Graphics;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
    class PunchingShearDesignVisual : VFBaseVisual3D
    {
        //static objects for memory sharing
        public static int lineThickness;
        public static Color lineColor;
        public static SolidColorBrush lineColorBrush;
        public static System.Windows.Media.Media3D.DiffuseMaterial groupMaterial;

        /// <summary>
        /// Built from the thickness with the same brush passed for both brush arguments.
        /// </summary>
        public static PreferenceData linePreferences;
        public static void UpdateStaticObjects()
        {
            lineThickness = GraphicSizes.PunchingShearThickness;
            lineColor = ColorUtility.ToMediaColor(IXRARIX.VisualFoundation.Data.ProgramColors.PunchingShearColorPreference.ColorValue);
            lineColorBrush = new SolidColorBrush(lineColor);
            linePreferences = new PreferenceData(lineThickness, lineColorBrush, lineColorBrush);
            // Material taken from the separate group-color preference and shared by all instances.
            groupMaterial = new System.Windows.Media.Media3D.DiffuseMaterial(new SolidColorBrush(ColorUtility.ToMediaColor(IXRARIX.VisualFoundation.Data.ProgramColors.PunchingGroupShearColorPreference.ColorValue)));
        }

        //static event catcher to handle change in preferences
        static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        //constructor to set-up basic structure and listen for preference changes
        static PunchingShearDesignVisual()
        {
            // One static subscription keeps the shared fields current for every instance.
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        //constructor to set object specific information
        DesignPunchingGroup mGroup;
        public PunchingShearDesignVisual(DesignPunchingGroup n, IXRARIX.UI.Graphics.GraphicObjectLayer supportLayer)
            : base(n, IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType.DESIGN_OBJECT, supportLayer)
        {
            mGroup = n;

            //create the geometry specific information
            this.lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM);

            // Both views share one OFFSET_TRANSFORM object, so changing it moves line and picture
            // geometry together; each view still gets its own group.
            this.pictureViewTransform = this.lineViewTransform;
            lineViewVisuals = new Model3DGroup();
            pictureViewVisuals = new Model3DGroup();
        }

        protected override void InitializeClass()
        {
            if (PunchingShearDesignVisual.lineThickness == 0) PunchingShearDesignVisual.UpdateStaticObjects();
        }

        /// <summary>
        /// May be null; UpdatePolygon and FlyOverText both test it before use.
        /// </summary>
        public IXRARIX.Core.Interfaces.IPolygon3D Poly { get { return mGroup.Boundary; } }

        protected override PreferenceData Preferences
        {

            get
            {
                //The preferences for this object need to be dynamic
                if (PunchingShearDesignVisual.lineThickness == 0) PunchingShearDesignVisual.UpdateStaticObjects();
                return linePreferences;
            }
        }

        /// <summary>
        /// The base refresh runs first, then any empty group is filled.
        /// </summary>
        protected override void RefreshGeometry()
        {
            base.RefreshGeometry();
            UpdatePolygon();
        }

        /// <summary>
        /// Builds into at most one group per call and only into an empty one, so repeated calls add
        /// nothing until Update clears the groups.
        /// </summary>
        public void UpdatePolygon()
        {
            // Line quality: the corner points are joined at their own Z as one outline.
            if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && lineViewVisuals.Children.Count < 1 && Poly != null)
            {
                ClearPixelTransformations();
                List<Point3D> pts = new List<Point3D>();
                foreach (IPoint3D pt in Poly.CornerPoints)
                {
                    pts.Add(new Point3D(pt.X, pt.Y, pt.Z));
                }
                this.CreateLines(pts, IXRARIX.UI.Graphics.BaseVisual3D.UnitLine, ref lineViewVisuals);

                lineViewVisuals.Transform = this.lineViewTransform.Transform;

            }
            else if (pictureViewVisuals.Children.Count < 1 && Poly != null)
            {
                // This branch runs in picture quality, and also in other qualities once the line
                // group already has children. The box is sized by model thickness at the centroid:
                // a thickness of 10 puts the top outline at Z = 5.5 and the bottom one at -5.5,
                // 0.5 beyond each face.
                double thickness = VF.Controller.Project.Model.Thickness(Poly.Centroid);
                ClearPixelTransformations();
                List<Point3D> pts = new List<Point3D>();
                foreach (IPoint3D pt in Poly.CornerPoints)
                {
                    pts.Add(new Point3D(pt.X, pt.Y, thickness / 2 + 0.5));
                }
                this.CreateLines(pts, IXRARIX.UI.Graphics.BaseVisual3D.UnitLine, ref pictureViewVisuals);

                pts = new List<Point3D>();
                foreach (IPoint3D pt in Poly.CornerPoints)
                {
                    pts.Add(new Point3D(pt.X, pt.Y, -thickness / 2 - 0.5));
                }
                this.CreateLines(pts, IXRARIX.UI.Graphics.BaseVisual3D.UnitLine, ref pictureViewVisuals);

                // One vertical edge per corner joins the top and bottom outlines.
                foreach (IPoint3D pt in Poly.CornerPoints)
                {
                    pts = new List<Point3D>();
                    pts.Add(new Point3D(pt.X, pt.Y, thickness / 2 + 0.5));
                    pts.Add(new Point3D(pt.X, pt.Y, -thickness / 2 - 0.5));
                    this.CreateLines(pts, IXRARIX.UI.Graphics.BaseVisual3D.UnitLine, ref pictureViewVisuals);
                }
            }
        }

        protected override void SetTransformation(IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType type = IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything)
        {
            this.Transform.Freeze();
            base.SetTransformation(type);
            // Only resolution, position and transform changes call UpdatePolygon. Because
            // UpdatePolygon skips non-empty groups, this only builds geometry that is missing.
            if (type == IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Resolution
                || type == IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Position
                || type == IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Transform)
                this.UpdatePolygon();

        }

        /// <summary>
        /// Clearing both groups first is what lets UpdatePolygon rebuild them, and that rebuild
        /// happens before base.Update.
        /// </summary>
        public override void Update()
        {
            lineViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Clear();
            UpdatePolygon();
            base.Update();
        }

        /// <summary>
        /// Returns the group's worst-case unity twice; for example, 0.85 gives {0.85, 0.85}.
        /// </summary>
        public double[] PunchingTextureValues()
        {
            double val = this.mGroup.Check.WorstCaseUnity;
            return new double[] { val, val };
        }

        public override List<GraphicText> Text { get { return new List<GraphicText>(); } }
        public override string FlyOverText
        {
            get
            {
                //if this is a punching shear visual pull the unity check and 
                //create a string that expresses it to text
                if (this.Poly != null)
                {
                    // The unity value is formatted as unitless and appended to the fixed label.
                    return "Punching Unity: " + IXRARIX.Core.Units.Unit.ShowNoUnit(mGroup.Check.WorstCaseUnity, IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT);
                }
                return string.Empty;
            }
        }
    }
    /// <summary>
    /// Stateless helpers: every input comes through parameters or the project model reached through
    /// VF.Controller.
    /// </summary>
    public static class MemberShapeController
    {
        /// <summary>
        /// Grows the section by the model thickness at the member plus extension (thickness 8 with
        /// extension 2 gives 10) through AdjustedShape. It then extrudes the result unrotated over
        /// the member's length.
        /// </summary>
        public static ShapeOutlineData GetOutlineInformation(Member member, double extension = 0)
        {
            double size = VF.Controller.Project.Model.Thickness(member) + extension;
            return GetOutlineInformation(member.AdjustedShape(size), 0, member.Length);
        }

        /// <summary>
        /// Builds a RectangleShape from height and the member's length, then extrudes it unrotated
        /// over that length.
        /// </summary>
        public static ShapeOutlineData GetOutlineInformation(ILine3D member, double height)
        {
            double width = VF.Controller.Project.Model.Thickness(member.MidPoint().X, member.MidPoint().Y);
            return GetOutlineInformation(new RectangleShape(height, member.Length), 0, member.Length);
        }

        /// <summary>
        /// Reads each outline and hole polygon of the section's drawing geometry, rotates every
        /// corner by theta about global Z through the origin, and keeps only X and Y. It then
        /// extrudes the result along length twice, filling MeshGeometryWithEnds and
        /// MeshGeometryWithoutEnds.
        /// </summary>
        public static ShapeOutlineData GetOutlineInformation(ISection section, double theta, double length)
        {
            ShapeOutlineData data = new ShapeOutlineData();
            GraphicGeometry shape;

            data.OutlinePoints = new List<List<Point>>();

            shape = new GraphicGeometry(section.DrawingGeometry, 0, 0, false);

            for (int i = 0; i < shape.Outlines; i++)
            {
                IPolygon3D polygon = shape.OutlinePolygon(i);
                List<Point> pts = new List<Point>();
                foreach (IPoint3D point in polygon.CornerPoints)
                {
                    // Z is dropped after rotating, so the outlines become 2D profiles.
                    IXRARIX.Core.Geometry.Point3D p = point.WithRotateAbout(IXRARIX.Core.Geometry.Point3D.Origin, theta, IXRARIX.Core.Geometry.Vector3D.GlobalZ);
                    pts.Add(new Point(p.X, p.Y));
                }
                data.OutlinePoints.Add(pts);
            }

            data.HolePoints = new List<List<Point>>();
            for (int i = 0; i < shape.Holes; i++)
            {
                IPolygon3D polygon = shape.HolePolygon(i);
                List<Point> pts = new List<Point>();
                foreach (IPoint3D point in polygon.CornerPoints)
                {
                    IXRARIX.Core.Geometry.Point3D p = point.WithRotateAbout(IXRARIX.Core.Geometry.Point3D.Origin, theta, IXRARIX.Core.Geometry.Vector3D.GlobalZ);
                    pts.Add(new Point(p.X, p.Y));
                }
                data.HolePoints.Add(pts);
            }

            data.MeshGeometryWithEnds = IXRARIX.UI.Graphics.BaseVisual3D.CreateExtrudedMeshGeometry(data.OutlinePoints, data.HolePoints, true, length, false, 0);
            // Only Positions and TriangleIndices are frozen here, not the mesh objects themselves.
            data.MeshGeometryWithEnds.Positions.Freeze();
            data.MeshGeometryWithEnds.TriangleIndices.Freeze();

            data.MeshGeometryWithoutEnds = IXRARIX.UI.Graphics.BaseVisual3D.CreateExtrudedMeshGeometry(data.OutlinePoints, data.HolePoints, false, length, false, 0);
            data.MeshGeometryWithoutEnds.Positions.Freeze();
            data.MeshGeometryWithoutEnds.TriangleIndices.Freeze();
            return data;
        }

        /// <summary>
        /// Returns a flat list of 3D points in start/end pairs: each chosen profile corner is
        /// placed once at p1 and once at p2, giving one edge of the wireframe. Only OutlinePoints
        /// are used, and each is first grown outward by explodeAmount. For a 4-corner outline with
        /// the default pointFrequency of -1, every corner is kept and 8 points are returned.
        /// </summary>
        public static Point3DCollection WireFramePoints(ShapeOutlineData data, Point3D p1, Point3D p2, double explodeAmount, IXRARIX.Core.Geometry.Vector3D ylocal, int pointFrequency = -1)
        {
            // Our profile is defined with x and y, so use a rotation transform to align our x and y axes
            // vectors with the the line's direction and globalz.
            var transform = new Transform3DGroup();
            var lineTrans = IXRARIX.UI.Graphics.VisualTransform.LineRotationTransform(p1, p2);
            transform.Children.Add(lineTrans);
            // The line rotation is applied first, then the beta angle rotation, which is built
            // from ylocal and the line rotation.
            transform.Children.Add(IXRARIX.UI.Graphics.VisualTransform.BetaAngleRotationTransform(p1, p2, ylocal, lineTrans));

            var points = new Point3DCollection();
            var positions = new Point3DCollection();
            var triangleIndices = new Int32Collection();
            var normals = new Vector3DCollection();

            foreach (var l in data.OutlinePoints)
            {
                var enlargedPolygon = GetEnlargedPolygon(l, explodeAmount);

                // currentIndex counts corners since the last kept one and restarts for each
                // outline; a corner is kept once the count exceeds pointFrequency. With -1 every
                // corner is kept, and with 1 corners 2, 4, 6 and so on (zero-based) are kept.
                int currentIndex = 0;
                foreach (var point in enlargedPolygon)
                {
                    if (currentIndex > pointFrequency)
                    {
                        // The same rotated profile point is translated to p1 and to p2, so each
                        // kept corner yields a segment parallel to p1→p2.
                        Point3D first = transform.Transform(new Point3D(point.X, point.Y, 0));
                        first.X = p1.X + first.X;
                        first.Y = p1.Y + first.Y;
                        first.Z = p1.Z + first.Z;
                        Point3D second = transform.Transform(new Point3D(point.X, point.Y, 0));
                        second.X = p2.X + second.X;
                        second.Y = p2.Y + second.Y;
                        second.Z = p2.Z + second.Z;
                        points.Add(first);
                        points.Add(second);
                        currentIndex = 0;
                    }
                    currentIndex++;
                }
            }

            return points;
        }

        /// <summary>
        /// Returns the input list itself when offset is 0, and otherwise a new list of corners
        /// offset outward. Example: the square (0,0),(1,0),(1,1),(0,1) with offset 0.5 becomes the
        /// square spanning (-0.5,-0.5) to (1.5,1.5).
        /// </summary>
        private static List<Point> GetEnlargedPolygon(List<Point> points, double offset)
        {
            if (offset == 0) return points;

            // Make a copy of our original points so we
            // don't change them when we reverse them.
            List<Point> pts = points.ToList();

            // Normalize the clip polygon to counter-clockwise orientation.
            if (GetArea(pts) > 0) pts.Reverse();


            // After the reversal the signed area is never positive, so the interior lies to the
            // right of each edge. Shifting every edge to its left therefore moves it outward, and
            // a positive offset enlarges the polygon.
            List<Point> results = new List<Point>();
            int count = pts.Count;
            for (int i = 0; i < count; i++)
            {
                // Calculate the index of the previous point.
                int i0 = i - 1;
                // i0 wraps to the last corner when i is 0, and i2 wraps to 0 for the last corner,
                // so every corner has two neighbours.
                if (i0 < 0) i0 += count;

                // Calculate the index of the next point.
                int i2 = (i + 1) % count;

                // Get the vector from point0 to point1.
                Vector V01 = new Vector(
                    pts[i].X - pts[i0].X,
                    pts[i].Y - pts[i0].Y);

                // Make V01 be a unit vector and scale by dist.
                V01.Normalize();
                // A repeated corner makes a zero-length edge, and normalizing it produces NaN
                // components.
                V01 *= offset;

                // Get a vector V_left that is V01 rotated left.
                Vector V_left = new Vector(-V01.Y, V01.X);

                // Get the segment that is limited by point0 and
                // point1, shifted left by dist pixels.
                Point LL0 = new Point(
                    pts[i0].X + V_left.X,
                    pts[i0].Y + V_left.Y);
                Point LL1 = new Point(
                    pts[i].X + V_left.X,
                    pts[i].Y + V_left.Y);

                // Get the vector from point1 to point2.
                Vector V12 = new Vector(
                    pts[i2].X - pts[i].X,
                    pts[i2].Y - pts[i].Y);

                // Make V12 be a unit vector and scale by dist.
                V12.Normalize();
                V12 *= offset;

                // Get a vector V_left that is V12 rotated left.
                V_left = new Vector(-V12.Y, V12.X);

                // Get the segment that is limited by point1 and
                // point2, shifted left by dist pixels.
                Point LR0 = new Point(
                    pts[i].X + V_left.X,
                    pts[i].Y + V_left.Y);
                Point LR1 = new Point(
                    pts[i2].X + V_left.X,
                    pts[i2].Y + V_left.Y);

                // Find the intersection point.
                bool lines_intersect, segments_intersect;
                Point poi, close1, close2;
                // Only poi is taken from the result: the point where the shifted incoming and
                // outgoing edges meet as infinite lines, even if that point lies beyond the
                // segments.
                FindIntersection(LL0, LL1, LR0, LR1,
                    out lines_intersect, out segments_intersect,
                    out poi, out close1, out close2);
                // Flags neighbouring edges whose shifted lines FindIntersection reports as
                // parallel; in that case poi is (NaN, NaN).
                Debugging.AssertCondition(lines_intersect, "Edges " + i0.ToString() + "-->" + i.ToString() + " and " + i.ToString() + "-->" + i2.ToString() + " are parallel");
                // Add the point to our results.
                results.Add(poi);
            }

            return results;
        }

        // Find the point of intersection between
        // the lines p1 --> p2 and p3 --> p4.
        private static void FindIntersection(
            Point p1, Point p2, Point p3, Point p4,
            out bool lines_intersect, out bool segments_intersect,
            out Point intersection,
            out Point close_p1, out Point close_p2)
        {
            // Get the segments' parameters.
            double dx12 = p2.X - p1.X;
            double dy12 = p2.Y - p1.Y;
            double dx34 = p4.X - p3.X;
            double dy34 = p4.Y - p3.Y;

            // Solve for t1 and t2
            double denominator = (dy12 * dx34 - dx12 * dy34);

            // t1 is the parameter along p1→p2 and t2 the parameter along p3→p4 at the crossing.
            // Example: p1(0,0), p2(2,0), p3(1,-1) and p4(1,1) give a denominator of -4, t1 = 0.5,
            // t2 = 0.5 and an intersection at (1,0).
            double t1 = ((p1.X - p3.X) * dy34 + (p3.Y - p1.Y) * dx34) / denominator;
            // A zero denominator with a non-zero numerator makes t1 infinite, which is how
            // parallel lines are detected; every out point is then NaN.
            if (double.IsInfinity(t1))
            {
                // The lines are parallel (or close enough to it).
                lines_intersect = false;
                segments_intersect = false;
                intersection = new Point(double.NaN, double.NaN);
                close_p1 = new Point(double.NaN, double.NaN);
                close_p2 = new Point(double.NaN, double.NaN);
                return;
            }
            lines_intersect = true;

            double t2 = ((p3.X - p1.X) * dy12 + (p1.Y - p3.Y) * dx12) / -denominator;

            // Find the point of intersection.
            intersection = new Point(p1.X + dx12 * t1, p1.Y + dy12 * t1);

            // The segments intersect if t1 and t2 are between 0 and 1.
            segments_intersect =
                ((t1 >= 0) && (t1 <= 1) &&
                 (t2 >= 0) && (t2 <= 1));

            // Find the closest points on the segments.
            if (t1 < 0)
            {
                t1 = 0;
            }
            else if (t1 > 1)
            {
                t1 = 1;
            }

            if (t2 < 0)
            {
                t2 = 0;
            }
            else if (t2 > 1)
            {
                t2 = 1;
            }

            // The close points are the points at t1 and t2 after clamping to [0, 1], so a crossing
            // beyond a segment is pulled back to that segment's end.
            close_p1 = new Point(p1.X + dx12 * t1, p1.Y + dy12 * t1);
            close_p2 = new Point(p3.X + dx34 * t2, p3.Y + dy34 * t2);
        }

        /// <summary>
        /// Shoelace formula: half the sum of cross products of consecutive corners, wrapping from
        /// the last back to the first. The unit square listed as (0,0),(1,0),(1,1),(0,1) gives +1,
        /// and the reverse order gives -1. Null or fewer than three points gives 0.
        /// </summary>
        private static double GetArea(List<Point> pts)
        {
            double area = 0;
            if (pts == null || pts.Count < 3) return area;

            for (int i = 0; i < pts.Count; i++)
            {
                int j = i + 1;
                if (j == pts.Count) j = 0;
                double x1 = pts[i].X;
                double y1 = pts[i].Y;
                double x2 = pts[j].X;
                double y2 = pts[j].Y;
                area += x1 * y2 - x2 * y1;
            }
            area /= 2;

            return area;
        }

        /// <summary>
        /// Because this is a struct, copies still refer to the same lists and meshes. Each inner
        /// point list is one polygon, and the two meshes are the same extrusion built with the end
        /// flag on and off.
        /// </summary>
        public struct ShapeOutlineData
        {
            public MeshGeometry3D MeshGeometryWithEnds;
            public MeshGeometry3D MeshGeometryWithoutEnds;
            public List<List<Point>> OutlinePoints;
            public List<List<Point>> HolePoints;
        }
    }
}
