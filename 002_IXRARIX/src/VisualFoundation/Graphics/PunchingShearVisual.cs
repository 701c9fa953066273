/*
 * Draws the single punching-shear perimeter that the design's punching model reports for this
 * visual's object, and shows its length or a skip notice on hover. GetPoly asks the punching model
 * for an outer and a loaded boundary under the current concrete code. It returns the loaded
 * boundary, falls back to the outer one, and records in bSkipPunching whether neither exists.
 * Preferences picks the skip or the normal brush from that flag, so the color follows the most
 * recent GetPoly call. Static brushes, preferences and the shared unit line mesh are built lazily
 * and rebuilt on each preferences change.
 */
using System.Collections.Generic;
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
using System;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    class PunchingShearVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Zero marks the static objects as not yet built; InitializeClass and Preferences call
        /// UpdateStaticObjects when they see it.
        /// </summary>
        public static int lineThickness = 0;
        public static Color lineColor;

        protected static MeshGeometry3D UnitLine;
        
        public static SolidColorBrush lineColorBrush;
        public static SolidColorBrush skipColorBrush;

        public static BaseVisual3D.PreferenceData linePreferences;
        public static BaseVisual3D.PreferenceData skipPreferences;

        /// <summary>
        /// Written only by GetPoly: true when the punching model returned neither a loaded nor an
        /// outer boundary.
        /// </summary>
        private bool bSkipPunching = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static PunchingShearVisual()
        {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateStaticObjects()
        {
            lineThickness = GraphicSizes.PunchingShearThickness;
            lineColor = ColorUtility.ToMediaColor(ProgramColors.PunchingShearColorPreference.ColorValue);
            lineColorBrush = new SolidColorBrush(lineColor);
            linePreferences = new PreferenceData(lineThickness, lineColorBrush, lineColorBrush);

            // The skip brush has its own color preference but the same thickness as the normal
            // line.
            skipColorBrush = new SolidColorBrush(ColorUtility.ToMediaColor(ProgramColors.SkipPunchingShearColorPreference.ColorValue));
            skipPreferences = new PreferenceData(lineThickness, skipColorBrush, skipColorBrush);

            // A unit-length segment along Z, using the base class line thickness. Freezing lets
            // this one mesh serve every instance as the template passed to CreateLines.
            UnitLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), BaseVisual3D.lineThickness);
            UnitLine.Positions.Freeze();
            UnitLine.TriangleIndices.Freeze();
            UnitLine.Freeze();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PunchingShearVisual(StructureObject n, GraphicObjectLayer supportLayer) : base(n, VisualObjectType.MODEL_OBJECT, supportLayer)
        {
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IPolygon3D GetPoly()
        {
            IReadOnlyProject project = VF.Controller.Project;
            (IPolygon3D, IPolygon3D) boundary = project.Design.PunchingModel.PunchingBoundary((StructureObject)dataObject, project.Criteria.ConcreteCriteria.CodeType);
            IPolygon3D outer = boundary.Item1;
            // A null loaded boundary falls back to the outer one. Only when both are null does the
            // result become null and the skip flag turn on.
            IPolygon3D loaded = boundary.Item2 ?? outer;
            bSkipPunching = loaded == null;
            return loaded;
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

                if (bSkipPunching)
                {
                    return skipPreferences;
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
            IPolygon3D poly = GetPoly();
            // Geometry is built only into an empty group, so repeated calls do nothing until
            // Update clears it. A null polygon draws nothing in either view.
            if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && lineViewVisuals.Children.Count < 1 && poly != null)
            {
                ClearPixelTransformations();

                List<Point3D> points3d = new List<Point3D>();
                foreach (IPoint3D p in poly.CornerPoints)
                {
                    points3d.Add(new Point3D(p.X, p.Y, p.Z));
                }
                CreateLines(points3d, UnitLine, ref lineViewVisuals);
                lineViewVisuals.Transform = lineViewTransform.Transform;
            }
            else if (pictureViewVisuals.Children.Count < 1 && poly != null)
            {
                //Prevent general model perimeters from being drawn.
                if (VF.Controller.Project.Model.HasBoundaryAt(poly.Centroid.X, poly.Centroid.Y))
                {
                    // Corners are placed at half the local thickness plus 0.5, so a thickness of
                    // 24 gives Z = 12.5.
                    double pileThickness = VF.Controller.Project.Model.Thickness(poly.Centroid);
                    ClearPixelTransformations();

                    List<Point3D> points3d = new List<Point3D>();
                    foreach (IPoint3D p in poly.CornerPoints)
                    {
                        points3d.Add(new Point3D(p.X, p.Y, pileThickness / 2 + 0.5f));
                    }
                    CreateLines(points3d, UnitLine, ref pictureViewVisuals);
                }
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
            // Both groups are emptied first; otherwise UpdatePolygon would see existing children
            // and keep the old outline.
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
                return new List<GraphicText> ();
            }
        }

        public override string FlyOverText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Calling GetPoly here also refreshes bSkipPunching, so hovering updates the flag
                // that Preferences reads.
                IPolygon3D poly = GetPoly();
                if (poly == null)
                {
                    // A null polygon always comes with the flag set, and the three notice lines
                    // are joined with Environment.NewLine.
                    if (bSkipPunching)
                    {
                        return string.Join(Environment.NewLine, 
                            "Punching shear not checked on this perimeter because",
                            "perimeters of two different object types intersect",
                            "making punch-through not possible.");
                    }
                    return string.Empty;
                }
                // The perimeter is shown in the small length unit, whereas the group visual uses
                // the large one.
                return "Geometric Perimeter: " + Unit.ShowWithUnit(poly.Perimeter, ETUnit.LENGTH_SMALL_UNIT);
            }
        }
    }
}
