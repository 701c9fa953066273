/*
 * Draws a compound wall, which is a closed rectangular tube or circular pipe standing at a plan
 * center point, in the 3D model views, and supplies its labels and hover text. Brush preferences
 * and two frozen unit-line meshes live in static fields shared by every instance.
 * UpdateStaticObjects rebuilds them when the preferences-changed event fires, or on first use
 * while the meshes are still null. In material quality, SetupCrossSection extrudes the section
 * upward and adds wireframes, and SetTransformation places the picture transform between the end
 * points from EndPoints. Line views draw lines through the shape's corner points, and Text and
 * FlyOverText format properties through the unit system.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

using IXRARIX.UI.Graphics;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using BaseVisual3D = IXRARIX.UI.Graphics.BaseVisual3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class CompoundWallVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Line thickness shared by all compound wall visuals. It is filled from
        /// GraphicSizes.MemberThickness by UpdateStaticObjects and holds the default 0 until that
        /// runs.
        /// </summary>
        public static int wallSize;
        /// <summary>
        /// Wall color taken from the program's wall color preference. The Preferences getter
        /// compares the cached brush against it to detect a change.
        /// </summary>
        public static System.Windows.Media.Color wallColor;

        #region Fields

        /// <summary>
        /// Larger of the wall's Width and Height, set once in the constructor. For example, Width
        /// 0.5 and Height 10 give 10.
        /// </summary>
        protected double maxMemberDimension;
        protected System.Windows.Media.Media3D.Vector3D extrudeVector;
		
        /// <summary>
        /// Typed reference to the same object handed to the base constructor. The cross-section,
        /// label and hover code all read it.
        /// </summary>
        protected CompoundWall mCompoundWall;

        /// <summary>
        /// Preference set shared by all compound wall visuals. The Preferences property returns it,
        /// possibly after rebuilding its brushes.
        /// </summary>
        public static BaseVisual3D.PreferenceData wallPreferences;
        
        /// <summary>
        /// Frozen unit line mesh running from the origin to (0,0,1). In this class its null state
        /// is the signal that the static objects still have to be built.
        /// </summary>
        protected static MeshGeometry3D MemberLine;
        /// <summary>
        /// Same unit line as MemberLine, built at twice the wall thickness.
        /// </summary>
        protected static MeshGeometry3D RigidLine;

        /// <summary>
        /// True only while RefreshGeometry runs. While it is set, the Shape branch of
        /// SetTransformation skips SetupCrossSection.
        /// </summary>
        private bool refreshing;
		
        #endregion

        #region Construction

        /// <summary>
        /// Handler for the static preferences-changed event. It rebuilds the shared sizes, colors
        /// and meshes for all instances at once.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }
        
        /// <summary>
        /// This runs before UpdateStaticObjects has ever run, so wallSize and wallColor still hold
        /// their default values here. The preferences built here are replaced on the first rebuild,
        /// and the null meshes force that rebuild on first use.
        /// </summary>
        static CompoundWallVisual()
        {
            wallPreferences = new BaseVisual3D.PreferenceData(wallSize, System.Windows.Media.Brushes.DimGray, new SolidColorBrush(wallColor), 0.8);
            MemberLine = null;
            RigidLine = null;

            PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }
        
        /// <summary>
        /// Reloads the size and color from the program preferences, then rebuilds the shared
        /// preference data and both meshes. Freezing the positions, the indices and each mesh makes
        /// them read-only, so one copy can be shared by every visual.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            wallSize = GraphicSizes.MemberThickness;
            wallColor = ColorUtility.ToMediaColor(VisualFoundation.Data.ProgramColors.WallColorPreference.ColorValue);
            wallPreferences = new BaseVisual3D.PreferenceData(wallSize, System.Windows.Media.Brushes.DimGray, new SolidColorBrush(wallColor), 0.8);
            MemberLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), wallSize, 4, false, false);
            MemberLine.Positions.Freeze();
            MemberLine.TriangleIndices.Freeze();
            MemberLine.Freeze();
            RigidLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), wallSize * 2, 4, false, false);
            RigidLine.Positions.Freeze();
            RigidLine.TriangleIndices.Freeze();
            RigidLine.Freeze();
        }
        /// <summary>
        /// The base constructor receives the wall first. mCompoundWall is set only afterwards, so
        /// members that read it must not run before this body.
        /// </summary>
        public CompoundWallVisual(CompoundWall m, BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer) :
            base(m, type, myLayer)
        {
            mCompoundWall = m;
            maxMemberDimension = Math.Max(m.Width, m.Height);
            Construct();
        }
        /// <summary>
        /// Builds the static objects lazily when the meshes have not been built yet.
        /// </summary>
        protected override void InitializeClass()
        {
            if (MemberLine == null)
            {
                UpdateStaticObjects();
            }
        }
        #endregion

        #region protected/private methods

        /// <summary>
        /// The line-view transform uses only an offset, because the lines come from the shape's own
        /// corner points. The picture-view transform also maps the unit-height section onto a line
        /// between two end points.
        /// </summary>
        private void Construct()
        {
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
        }

        #endregion

        #region Properties

        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                // The same lazy build as in InitializeClass, in case preferences are read first.
                if (MemberLine == null)
                {
                    UpdateStaticObjects();
                }

                // Runs only when the cached brush color no longer matches wallColor. It builds a
                // new brush at opacity 0.9 and stores that same brush object as the material and
                // line brush too, so all three share one opacity.
                if (mCompoundWall != null && wallPreferences.NormalBrush.Color != wallColor)
                {
                    wallPreferences.NormalBrush = new SolidColorBrush(wallColor);
                    wallPreferences.NormalBrush.Opacity = 0.9;
                    wallPreferences.MaterialBrush = wallPreferences.NormalBrush;
                    wallPreferences.MaterialBrush.Opacity = 0.9;
                    wallPreferences.LineBrush = wallPreferences.NormalBrush;
                }

                return wallPreferences;
            }
        }
        #endregion


        #region Graphic Stuff
        private Concrete ConcreteMaterial
        {
            get
            {
                // The material comes from the project model's concrete, not from the wall itself.
                return VF.Controller.Project.Model.Concrete;
            }
        }

        /// <summary>
        /// Builds the picture-view mesh and the wireframes for the current wall. It starts and ends
        /// by clearing pixel transformations and empties the line-view children first.
        /// </summary>
        private void SetupCrossSection()
        {
            ClearPixelTransformations();
            lineViewVisuals.Children.Clear();
            if (pictureViewObject == null)
            {
                pictureViewObject = new System.Windows.Media.Media3D.GeometryModel3D();
            }


            // The model offset places the section at the wall's plan center at Z 0. EndPoints and
            // Text later read this offset.
            modelOffset.X = mCompoundWall.Center.X;
            modelOffset.Y = mCompoundWall.Center.Y;
            modelOffset.Z = 0.0;

            ISection shape = null;

            bool CFS = false;
            // For a rectangle, the wall thickness is added to both shape dimensions. For example,
            // ShapeHeight 10, ShapeWidth 6 and Width 1 give an 11 by 7 tube with a wall of 1.
            if (mCompoundWall.Type == CompoundWall.Shape.Rectangular)
            {
                shape = new RectangularTubeShape(mCompoundWall.ShapeHeight + mCompoundWall.Width, mCompoundWall.ShapeWidth + mCompoundWall.Width, mCompoundWall.Width);

            }
            else
            {
                // For a pipe, the two arguments are 2·ShapeRadius ± Width. For example, radius 5
                // and Width 1 give 11 and 9, which differ by twice the thickness and average the
                // diameter. CFS is set to true only on this path.
                shape = new PipeShape(2 * mCompoundWall.ShapeRadius + mCompoundWall.Width, 2 * mCompoundWall.ShapeRadius - mCompoundWall.Width);
                CFS = true;
            }

            // The extrusion runs from 0 to the wall height plus the grade thickness at the center.
            // For example, Height 10 and a thickness of 1 give 11.
            double gradeThickness = VF.Controller.Project.Model.Thickness(mCompoundWall.Center);

            MemberShapeController.ShapeOutlineData outline = MemberShapeController.GetOutlineInformation(shape, 0.0, mCompoundWall.Height + gradeThickness);


            MeshGeometry3D space = outline.MeshGeometryWithEnds;
            pictureViewObject.Geometry = space;
            pictureViewObject.Material = Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);

            // Passing true makes EndPoints keep the picture-view bottom even in line-view quality.
            Point3D min, max;
            EndPoints(out min, out max, true);

            AddWireFrame(outline.OutlinePoints, min, max, localY, CFS, 4, true);

            // Rebuilds the same section and outline again, then adds a second wireframe with the
            // last flag set to false.
            if (mCompoundWall.Type == CompoundWall.Shape.Rectangular)
            {
                shape = new RectangularTubeShape(mCompoundWall.ShapeHeight + mCompoundWall.Width, mCompoundWall.ShapeWidth + mCompoundWall.Width, mCompoundWall.Width);

            }
            else
            {
                shape = new PipeShape(2 * mCompoundWall.ShapeRadius + mCompoundWall.Width, 2 * mCompoundWall.ShapeRadius - mCompoundWall.Width);
            }
            outline = MemberShapeController.GetOutlineInformation(shape, 0.0, mCompoundWall.Height + gradeThickness);


            AddWireFrame(outline.OutlinePoints, min, max, localY, CFS, 4, false);

            ClearPixelTransformations();
        }

        /// <summary>
        /// Drawing the primary element for line view and picture view.
        /// </summary>
        protected override void RefreshGeometry()
        {
            refreshing = true;
            if ((DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY) ||
                 (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY))
            {
                lineViewVisuals.Children.Clear();                

                List<Point3D> tPoints = new List<Point3D>();
                foreach (IPoint3D p in mCompoundWall.GetShape.CornerPoints)
                {
                    tPoints.Add(new Point3D(p.X, p.Y, p.Z));
                }
                CreateLines(tPoints, BaseVisual3D.UnitLine, ref lineViewVisuals);

                lineViewVisuals.Transform = lineViewTransform.Transform;
            }

            // base.RefreshGeometry runs after the line-view lines are built. refreshing is only
            // cleared after it returns.
            base.RefreshGeometry();
            refreshing = false;
        }

        /// <summary>
        /// Always the global Y axis, returned as a new vector on each read. It serves as the
        /// section's up direction for the wireframes and the picture transform.
        /// </summary>
        private IXRARIX.Core.Geometry.Vector3D localY
        {
            get
            {
                return new IXRARIX.Core.Geometry.Vector3D(0.0, 1.0, 0.0);
            }
        }
        /// <summary>
        /// Returns points below and above the wall center. thick is half the boundary mesh
        /// thickness where a boundary exists, otherwise 0. For example, with offset Z 0, a mesh
        /// thickness of 2 and Height 10, thick is 1, p1.Z is -1.5 and p2.Z is 11. When not forced
        /// and in line-view quality, p1.Z is reset to 0.
        /// </summary>
        private void EndPoints(out Point3D p1, out Point3D p2, bool forcePictureView)
        {
            double thick = 0.0;
            if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y))
            {
                thick = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness / 2.0;
            }
            p1 = new Point3D(modelOffset.X, modelOffset.Y, modelOffset.Z - thick - 0.5);
            p2 = new Point3D(modelOffset.X, modelOffset.Y, modelOffset.Z + mCompoundWall.Height + thick);

            if (!forcePictureView)
            {
                if ((DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY) ||
                    (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY))
                {
                    p1.Z = 0;
                }
            }
        }

        /// <summary>
        /// Sets transformation of the primary element for line view and picture view.
        /// </summary>
        protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
        {
            Transform.Freeze();

            base.SetTransformation(type);
            if (type == BaseVisual3D.ETGraphicChangeType.Everything)
            {
                SetTransformation(BaseVisual3D.ETGraphicChangeType.Shape);
                SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
            }
            else if (type == BaseVisual3D.ETGraphicChangeType.Position)
            {
                Point3D p1, p2;
                EndPoints(out p1, out p2, false);
                pictureViewTransform.UpdateLineLocation(p1, p2, localY, false, false, 1.0);
            }
            else if (type == BaseVisual3D.ETGraphicChangeType.Shape)
            {
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.MATERIAL_QUALITY && refreshing == false)
                {
                    SetupCrossSection();
                }
            }
        }
        /// <summary>
        /// Rebuilds the cross-section on every update, whatever the drawing quality, before the
        /// base update runs.
        /// </summary>
        public override void Update()
        {
            SetupCrossSection();
            base.Update();
        }

        #endregion


        #region Text stuff

        /// <summary>
        /// Finds the strings that will be drawn as text. 
        /// </summary>
        /// <returns>List of all text objects to draw.</returns>
        public override List<GraphicText> Text
        {
            // Builds one text block with up to two lines from the two property buffers. It returns
            // an empty list when both buffers are empty. The text direction is fixed along X, and
            // the X and Y position come from the wall center.
            get
            {
                List<GraphicText> list = new List<GraphicText>();
                string buf1;
                string buf2;
                GetMemberPropertyBuffers(out buf1, out buf2);

                if ((buf1.Length > 0) || (buf2.Length > 0))
                {
                    GraphicText tCompoundWallGraphicText = new GraphicText();
                    tCompoundWallGraphicText.Vector = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0);
                    double thick = 0.0;
                    // thick is already half the boundary thickness, and it is halved again below.
                    // For example, a mesh thickness of 2 gives thick 1, so the label sits at Z 0.6
                    // in line views, or at 10.5 for a wall of height 10.
                    if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y))
                    {
                        thick = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness / 2.0;
                    }
                    Point3D modelLocation = GeometryUtility.ToMediaPoint3D(mCompoundWall.Center);

                    if ((DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY) ||
                         (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY))
                    {
                        modelLocation.Z = thick / 2.0 + 0.1;
                    }
                    else
                    {
                        modelLocation.Z = thick / 2.0 + mCompoundWall.Height;

                    }
                    // Line spacing is two preference pixel sizes scaled by the base pixel size.
                    tCompoundWallGraphicText.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize * 2;
                    tCompoundWallGraphicText.Location3D = modelLocation;
                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        tCompoundWallGraphicText.Paragraph = new string[2];
                        tCompoundWallGraphicText.Paragraph[0] = buf1;
                        tCompoundWallGraphicText.Paragraph[1] = buf2;
                        list.Add(tCompoundWallGraphicText);
                    }
                    else if (buf1.Length > 0)
                    {
                        tCompoundWallGraphicText.Paragraph = new string[1];
                        tCompoundWallGraphicText.Paragraph[0] = buf1;
                        list.Add(tCompoundWallGraphicText);
                    }
                    else if (buf2.Length > 0)
                    {
                        tCompoundWallGraphicText.Paragraph = new string[1];
                        tCompoundWallGraphicText.Paragraph[0] = buf2;
                        list.Add(tCompoundWallGraphicText);
                    }


                }
                return list;
            }
        }

        /// <summary>
        /// Creates the buffer of what properties to show about this member.  It returns two buffers to help attempt to place
        /// the text on the model.
        /// </summary>
        /// <param name="buf1">First buffer.</param>
        /// <param name="buf2">Second buffer.</param>
        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
            int lineCounter = 1;
            ModelFilter Filter = ModelFilter.Filter;
            ResultFilter ResultFilter = ResultFilter.Filter;
            ETShowUnit Showme = ETShowUnit.SHOW_UNIT;
            string toAdd;
            if (Filter.ShowCompoundWallName)
            {
                string name = mCompoundWall.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, name);
            }
            if (Filter.ShowCompoundWallThickness)
            {
                toAdd = Unit.show(ETUnit.LENGTH_SMALL_UNIT, mCompoundWall.Width, ETUnitFormat.NICE_UNIT, -1, Showme);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
            if (Filter.ShowCompoundWallMaterial)
            {
                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, ConcreteMaterial.ShortName);
            }
            if (Filter.ShowCompoundWallArea)
            {
                toAdd = Unit.show(ETUnit.AREA_LARGE_UNIT, mCompoundWall.Length * mCompoundWall.Height, ETUnitFormat.NICE_UNIT, -1, Showme);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
            if (Filter.ShowCompoundWallWeight)
            {
                toAdd = Unit.show(ETUnit.FORCE_UNIT, mCompoundWall.Weight(Gamma), ETUnitFormat.NICE_UNIT, -1, Showme);
                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
        }
        #endregion
        /// <summary>
        /// Repositions the picture-view transform before the base selection update.
        /// </summary>
        public override void UpdateSelection()
        {
            SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
            base.UpdateSelection();
        }

        /// <summary>
        /// (static) Determines the vertical orientation of the member section.
        /// </summary>
        public static IVector3D SectionToMemberLocalY(Member member)
        {
            return GradeBeamVisual.CalculateSectionToMemberLocalY(member, member.Node1, member.Node2);
        }


        /// <summary>
        /// FlyOverText is what is shown on Model Items when the mouse is passed over the element.
        /// </summary>
        public override string FlyOverText
        {
            // Joins the name, Width "X" Height, the concrete short name, the weight from Gamma and
            // the length into one newline-separated string, each value formatted with units.
            get 
            {
                string flyOveName = "Compound Wall: " + dataObject.Name + "\n";
                string sectionParameters = ((Unit.show(ETUnit.LENGTH_SMALL_UNIT, mCompoundWall.Width,
                   ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)) + "X" + (Unit.show(ETUnit.LENGTH_SMALL_UNIT, mCompoundWall.Height,
                   ETUnitFormat.NICE_UNIT, -1 , ETShowUnit.SHOW_UNIT)));

                string flyOverType = flyOveName + " Type: " + sectionParameters;
                string flyOverMaterial = flyOverType + "\n Material: " + ConcreteMaterial.ShortName;
                string flyOverWeight = flyOverMaterial + "\n Total Weight: " + (Unit.show(ETUnit.FORCE_UNIT, mCompoundWall.Weight(Gamma)
   , ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
                string flyOverLength = flyOverWeight + "\n Total Length: " + (Unit.show(ETUnit.LENGTH_LARGE_UNIT, mCompoundWall.Length
   , ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
                return flyOverLength;



            }
        }

        /// <summary>
        /// Unit weight of the project concrete. Weight uses it for both the label and the hover
        /// text.
        /// </summary>
        private double Gamma
        {
            get
            {
                return VF.Controller.Project.Model.Concrete.Gamma;
            }
        }
    }
}
