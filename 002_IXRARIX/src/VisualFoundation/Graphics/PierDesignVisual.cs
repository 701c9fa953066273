/*
 * Draws a design pier as a 3D visual, using a shared unit line mesh in the line-view qualities and
 * an extruded mesh of the pier's local cross-section in picture-view quality. The static line
 * mesh, reaction color and preference brushes are shared by every instance. They are rebuilt
 * whenever BaseGraphics raises a preferences change, or on first read of Preferences while the
 * mesh is still null. The constructor sets up both transforms and builds the cross-section, and
 * SetTransformation then places both transforms between the pier's end points and rebuilds the
 * section on shape changes. Labels and fly-over text come from the design check's worst unity, or
 * "Not Available" when there is no check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Data.Design;
using static IXRARIX.VisualFoundation.Data.ProgramColors;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Units;
using Graphics=IXRARIX.VisualFoundation.Graphics;
using Point = System.Windows.Point;
using Vector3D = IXRARIX.Core.Geometry.Vector3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    /// <summary>
    /// Here we define a 3D image for design piers
    /// </summary>
    public class PierDesignVisual : VFBaseVisual3D
    {
        private static PreferenceData reactionPreferences;
        protected static MeshGeometry3D PierLine;
        public static int pierSize;
        public static int reactionArrowPixelLength;
        public static int reactionArrowPixelLineThickness;
        public static Color reactionColor;
        private DesignPier mResult;
        private Data.Structure.Pier mPier;
        private double pierLength = 1.0;

        static PierDesignVisual()
        {
            // These brushes use whatever reactionColor holds at type initialization;
            // UpdateStaticObjects rebuilds them from the pile reaction color preference.
            reactionPreferences = new PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));
            // A null PierLine is what the Preferences getter tests to decide that the static
            // objects still have to be built.
            PierLine = null;

            // The handler is static, so the subscription is made once per type rather than once
            // per instance.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            reactionArrowPixelLength = GraphicSizes.NodalReactionLength;
            reactionArrowPixelLineThickness = GraphicSizes.NodalReactionThickness;
            reactionColor = VisualFoundation.Data.ProgramColors.PileReactionColorPreference.ColorValue.ToMediaColor();
            reactionPreferences = new PreferenceData(2.5,
                                                 new SolidColorBrush(reactionColor),
                                                 new SolidColorBrush(reactionColor));
            pierSize = GraphicSizes.MemberThickness;
            // One unit-length line along Z serves every pier; lineViewTransform stretches and
            // places it between each pier's end points.
            PierLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), pierSize, 4, false);
            // Freezing makes the shared mesh read-only, which lets many GeometryModel3D instances
            // reference it and lets WPF use it across threads.
            PierLine.Positions.Freeze();
            PierLine.TriangleIndices.Freeze();
            PierLine.Freeze();
        }

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        public PierDesignVisual(DesignPier mr, GraphicObjectLayer myLayer)
            : base(mr, VisualObjectType.DESIGN_OBJECT, myLayer)
        {
            mResult = mr;
            mPier = mr.Pier;
            // The constructor depends on the result carrying a pier; every later geometry and text
            // step reads mPier.
            IXRARIX.Core.Utility.Debugging.AssertCondition(mPier != null, "bad pier");
            pierLength = VF.Controller.Project.Model.Thickness((IPoint3D)mPier);
            dataObject = mr;
            // The line view gets pixel-sized thickness and an enlarged selection area, while the
            // picture view uses the real extruded shape; both are offset by modelOffset.
            lineViewTransform = new VisualTransform(
                                VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM |
                                VisualTransform.ETTransformType.LINE_TRANSFORM |
                                VisualTransform.ETTransformType.OFFSET_TRANSFORM |
                                VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);
            pictureViewTransform = new VisualTransform(
                                     VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
                                     VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            SetupCrossSection();
        }

        protected override PreferenceData Preferences
        {
            get
            {
                // Lazy fallback in case Preferences is read before InitializeClass or a
                // preferences change has built the static objects.
                if (PierLine == null)
                {
                    UpdateStaticObjects();
                }
                return reactionPreferences; 
            }
        }

        protected override void InitializeClass()
        {
            UpdateStaticObjects();
        }

        private void SetupCrossSection()
        {

            // The section is built around the pier's plan position at Z 0; SetTransformation uses
            // this offset to compute the end points.
            modelOffset.X = mPier.X;
            modelOffset.Y = mPier.Y;
            modelOffset.Z = 0.0;

            // The existing model is reused, so rebuilding the section only replaces its geometry,
            // material and transform.
            if (pictureViewObject == null)
            {
                pictureViewObject = new GeometryModel3D();
            }
            List<List<Point>> SectionList = new List<List<Point>>();
            List<Point> localPoints = new List<Point>();
            // The local section is reduced to a 2D outline by dropping each point's Z.
            foreach (IPoint3D p3 in mPier.LocalSection)
            {
                localPoints.Add(new Point(p3.X, p3.Y));
            }
            SectionList.Add (localPoints);
            // One outer outline with an empty hole list is extruded over PierLength.
            MeshGeometry3D mesh = CreateExtrudedMeshGeometry(SectionList, new List<List<Point>>(), true, PierLength);
            pictureViewObject.Geometry = mesh;
            pictureViewObject.Material = Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;

            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);
            ClearPixelTransformations();
        }

        public double PierLength
        {
            get 
            {
                return PierVisual.CalcPierLength(mPier);
            }
        }

        protected override void RefreshGeometry()
        {
            // While this flag is set, a Shape change reaching SetTransformation does not rebuild
            // the cross-section in the middle of a refresh.
            refreshing = true;

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                // Only the line-view qualities build a line model here; each refresh creates a new
                // model that points at the shared frozen PierLine.
                GeometryModel3D g3D = new GeometryModel3D();

                SetMaterial();
                lineViewVisuals.Children.Clear();
                g3D.Material = Material;
                g3D.Geometry = PierLine;
                g3D.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(g3D);
            } 

            base.RefreshGeometry();
            refreshing = false;
        }
        private bool refreshing = false;


        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
           // In graphic performance mode this can create some problems. Therefore we freeze the transform.
           Transform.Freeze();

           base.SetTransformation(type);

           // Everything first goes to the base once, then recurses as Shape and then Position, and
           // each of those calls the base and freezes Transform again.
           if (type == ETGraphicChangeType.Everything)
           {
              SetTransformation(ETGraphicChangeType.Shape);
              SetTransformation(ETGraphicChangeType.Position);
           }
           else 
           {
              switch (type)
              {
                 case ETGraphicChangeType.Position:
                    // GlobalY is the reference direction that both transforms use to orient the
                    // pier line.
                    IVector3D ivec = Vector3D.GlobalY;

                    Point3D end1;
                    Point3D end2;
                    // Both transforms receive the same end points, so the line and picture views
                    // cover the same span.
                    PierVisual.EndPoints(modelOffset, PierLength, DrawingQuality, false, out end1, out end2);
                    lineViewTransform.UpdateLineLocation(end1, end2, ivec);
                    pictureViewTransform.UpdateLineLocation(end1, end2, ivec);
                    break;

                 case ETGraphicChangeType.Shape:
                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
                    {
                       // Skipped while RefreshGeometry is running.
                       if (refreshing == false)
                          SetupCrossSection(); 
                    }
                    break;                           
              }
           }
        }

        /// <summary>
        /// Both texture coordinates hold the worst unity, so a unity of 0.85 gives {0.85, 0.85},
        /// and a missing check gives {0, 0}.
        /// </summary>
        public double[] PierTextureValues()
        {
            double danger = WorstUnity();
            double[] textureCoordinates = new double[] { danger, danger };
            return textureCoordinates;
        }

        public override List<GraphicText> Text
        {
            get 
            {
                List<GraphicText> textList = new List<GraphicText>();
                string[] displayText = null;
                // The label shows the name, the unity, or both lines in that order; with neither
                // filter set, no text is returned.
                if (DesignFilter.Filter.ShowPierName)
                {
                    displayText = new string[] { mPier.Name };
                }
                if (DesignFilter.Filter.ShowPierUnityValue)
                {
                    if (displayText != null)
                    {
                        displayText = new string[] { mPier.Name, UnityText() };
                    }
                    else
                    {
                        displayText = new string[] {UnityText() } ;
                    }
                }
                if (displayText != null)
                {
                    GraphicText text = new GraphicText();
                    text.Vector = new Vector3D(0, 0, 1.0);
                    text.Paragraph = displayText;
                    // The label sits at the pier's plan position, 0.1 above half its length, so a
                    // pier length of 4 puts it at Z 2.1.
                    text.Location3D = new Point3D(mPier.X, mPier.Y, mPier.Length / 2 + .1);
                    textList.Add(text);
                }
                return textList;
            }
        }        

        public override string FlyOverText
        {
            get
            {
                return  "Pier: "+mResult.Name + ", Unity Check: " + UnityText();
            }
        }

        private double WorstUnity()
        {
            // A missing check counts as unity 0 here, while UnityText shows "Not Available" for
            // the same case.
            if (mResult.Check != null)
            {
                return mResult.Check.WorstUnity;
            }
            return 0;
        }

        private string UnityText()
        {
            if (mResult.Check != null)
            {
                // The unity is a plain unitless number, formatted without a unit suffix.
                return Unit.show(ETUnit.UNITLESS_UNIT, WorstUnity(), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            }
            else
            {
                return "Not Available";
            }
        }
    }
}
