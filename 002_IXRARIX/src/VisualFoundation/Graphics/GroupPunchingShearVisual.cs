/*
 * Draws the outline of every punching-shear group polygon whose pile, pier or wall list contains
 * this visual's model object, and lists the group perimeters on hover. Line thickness, color,
 * brush and preferences are static and shared by all instances. They are built lazily on first use
 * and rebuilt whenever the global preferences-changed event fires. UpdatePolygon builds geometry
 * only into empty visual groups, so Update clears both groups first to force a rebuild.
 * GroupPolygons queries the design's punching model anew on each access instead of caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data.Design;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    class GroupPunchingShearVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Zero marks the shared drawing objects as not yet built; InitializeClass and Preferences
        /// test it before calling UpdateStaticObjects.
        /// </summary>
        public static int lineThickness = 0;
        public static Color lineColor;
        public static SolidColorBrush lineColorBrush;

        public static BaseVisual3D.PreferenceData linePreferences;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static GroupPunchingShearVisual()
        {
            // Subscribing in the static constructor registers the handler once per type, so one
            // preferences change refreshes the shared objects for every group visual.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateStaticObjects()
        {
            lineThickness = GraphicSizes.PunchingShearThickness;
            lineColor = ColorUtility.ToMediaColor(ProgramColors.PunchingGroupShearColorPreference.ColorValue);
            lineColorBrush = new SolidColorBrush(lineColor);

            // The same brush fills both brush slots of PreferenceData, so outlines use a single
            // color.
            linePreferences = new PreferenceData(lineThickness, lineColorBrush, lineColorBrush);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupPunchingShearVisual(StructureObject n, GraphicObjectLayer supportLayer) : base(n, VisualObjectType.MODEL_OBJECT, supportLayer)
        {
            // Line view and picture view share one offset transform object.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            pictureViewTransform = lineViewTransform;
            lineViewVisuals = new Model3DGroup();
            pictureViewVisuals = new Model3DGroup();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeClass()
        {
            if (lineThickness == 0)
            {
                UpdateStaticObjects();
            }
        }

        protected override PreferenceData Preferences
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (lineThickness == 0)
                {
                    UpdateStaticObjects();
                }
                return linePreferences;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshGeometry()
        {
            base.RefreshGeometry();
            UpdatePolygon();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdatePolygon()
        {
            // Line-quality drawing keeps each corner's own Z. Geometry is built only while the
            // group is empty, so later calls do nothing until Update clears it.
            if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && lineViewVisuals.Children.Count < 1 && GroupPolygons != null)
            {
                ClearPixelTransformations();

                foreach (IPolygon3D grp in GroupPolygons)
                {
                    List<Point3D> points3d = new List<Point3D>();
                    foreach (IPoint3D p in grp.CornerPoints)
                    {
                        points3d.Add(new Point3D(p.X, p.Y, p.Z));
                    }
                    CreateLines(points3d, UnitLine, ref lineViewVisuals);
                }
                lineViewVisuals.Transform = lineViewTransform.Transform;
            }
            else if (pictureViewVisuals.Children.Count < 1 && GroupPolygons != null)
            {
                // Picture view puts every corner at one height derived from the model thickness at
                // this object's location; a thickness of 24 gives Z = 24/2 + 1 = 13.
                double pileThickness = VF.Controller.Project.Model.Thickness(Centroid);
                ClearPixelTransformations();

                foreach (IPolygon3D grp in GroupPolygons)
                {
                    List<Point3D> points3d = new List<Point3D>();
                    foreach (IPoint3D p in grp.CornerPoints)
                    {
                        points3d.Add(new Point3D(p.X, p.Y, pileThickness/2+1));
                    }
                    CreateLines(points3d, UnitLine, ref pictureViewVisuals);
                }
            }
        }

        private List<IPolygon3D> GroupPolygons
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PunchingModel model = VF.Controller.Project.Design.PunchingModel;
                // Groups whose member list is null are skipped. Matching pier and wall groups are
                // appended after the pile groups, so an object in several groups yields several
                // polygons.
                List<PunchingShearGroup> groups = model.PilePunchingShearGroups.Where(grp => grp.Piles != null && grp.Piles.Contains(dataObject)).ToList();
                groups.AddRange(model.PierPunchingShearGroups.Where(gr => gr.Piers != null && gr.Piers.Contains(dataObject)));
                groups.AddRange(model.WallPunchingShearGroups.Where(gr => gr.Walls != null && gr.Walls.Contains(dataObject)));

                List<IPolygon3D> groupPolygons = new List<IPolygon3D>();
                foreach (PunchingShearGroup grp in groups)
                {
                    // Each matching group's boundary is wrapped in a new Polygon3D, one polygon
                    // per group.
                    groupPolygons.Add(new Polygon3D(grp.Boundary));
                }
                return groupPolygons;
            }
        }

        private IPoint3D Centroid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A pile or pier is returned as the point itself, and a Member uses its midpoint.
                // Any other object falls back to the origin, where the thickness lookup is then
                // made.
                if (dataObject is Pile pile)
                {
                    return pile;
                }
                else if (dataObject is Pier pier)
                {
                    return pier;
                }
                else if (dataObject is Member member)
                {
                    return member.MidPoint();
                }
                return new IXRARIX.Core.Geometry.Point3D(0, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // The transform is frozen before the base call. Only location and draw-attribute
            // changes lead to a rebuild attempt.
            Transform.Freeze();
            base.SetTransformation(type);
            if (type == ETGraphicChangeType.Location || type == ETGraphicChangeType.DrawAttributes || type == ETGraphicChangeType.LocationAndOrientation)
            {
                UpdatePolygon();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update()
        {
            // Emptying both groups is what lets UpdatePolygon rebuild, since it only fills empty
            // groups.
            lineViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Clear();
            UpdatePolygon();
            
            base.Update();
        }

        public override List<GraphicText> Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new empty list each time, so group outlines carry no text labels.
                return new List<GraphicText>();
            }
        }

        public override string FlyOverText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (GroupPolygons != null && GroupPolygons.Count > 0)
                {
                    // Builds one "Perimeter:" line per group, separated by '\n', with each length
                    // in the large length unit.
                    string flyOverText = "";
                    foreach (IPolygon3D g in GroupPolygons)
                    {
                        if (flyOverText.Length > 0)
                        {
                            flyOverText += '\n';
                        }
                        flyOverText += "Perimeter: " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, g.Perimeter, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    }
                    return flyOverText;
                }
                // With no matching group the fly-over text is empty.
                return "";
            }
        }
    }
}
