/*
 * Draws a wall member, a section extruded along a line between two end positions, in the 3D model
 * views, and supplies its labels and hover text. Brush preferences and two frozen unit-line meshes
 * live in static fields, rebuilt on the preferences-changed event or lazily while the meshes are
 * null. Line views reuse the shared MemberLine mesh under a line transform. Material quality
 * builds a mesh and wireframe from the member's outline and holes. SetTransformation moves both
 * the line and picture transforms onto the member's center line. Labels and hover text use the
 * wall's own material for the short name and unit weight.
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
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using BaseVisual3D = IXRARIX.UI.Graphics.BaseVisual3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class WallVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Line thickness shared by all wall visuals. It is set from GraphicSizes.MemberThickness
        /// in UpdateStaticObjects and holds the default 0 until then.
        /// </summary>
        public static int wallSize;
        public static System.Windows.Media.Color wallColor;

        #region Fields

        protected double maxMemberDimension;
        protected System.Windows.Media.Media3D.Vector3D extrudeVector;
		
        /// <summary>
        /// Typed reference to the member passed to the base constructor. The geometry, end
        /// positions and texts all read it.
        /// </summary>
        protected Member mWall;

        public static BaseVisual3D.PreferenceData wallPreferences;


        /// <summary>
        /// Frozen unit line mesh along Z. Every instance reuses it as its line-view geometry,
        /// stretched into place by lineViewTransform.
        /// </summary>
        protected static MeshGeometry3D MemberLine;
        protected static MeshGeometry3D RigidLine;

        /// <summary>
        /// True only while RefreshGeometry runs, so that SetTransformation does not rebuild the
        /// section during a refresh.
        /// </summary>
        private bool refreshing;
		
        #endregion

        #region Construction

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }
        
        /// <summary>
        /// wallSize and wallColor are still defaults here. The null meshes make the first
        /// Preferences read or InitializeClass call run UpdateStaticObjects.
        /// </summary>
        static WallVisual()
        {
            wallPreferences = new BaseVisual3D.PreferenceData(wallSize, System.Windows.Media.Brushes.DimGray, new SolidColorBrush(wallColor), 0.8);
            MemberLine = null;
            RigidLine = null;

            PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }
        
        /// <summary>
        /// Reloads the size and color, then rebuilds the preferences and both meshes. The meshes
        /// are frozen so they become read-only and can be shared across all instances.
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
        /// The base constructor gets the member before mWall is set.
        /// </summary>
        public WallVisual(Member m, BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer) :
            base(m, type, myLayer)
        {
            mWall = m;
            maxMemberDimension = Math.Max(m.Width, m.Height);
            Construct();
        }
        protected override void InitializeClass()
        {
            if (MemberLine == null)
            {
                UpdateStaticObjects();
            }
        }
        #endregion

        #region protected/private methods

        private void Construct()
        {
            // The line-view transform combines pixel sizing, line mapping, a small selection
            // expander and an offset, because the line view draws one unit mesh scaled onto the
            // member.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
        }

        #endregion

        #region Properties

        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                if (MemberLine == null)
                {
                    UpdateStaticObjects();
                }

                // When the cached color differs from wallColor, a new brush at opacity 0.8
                // replaces it. The same brush object also becomes the material and line brush.
                if (mWall != null && wallPreferences.NormalBrush.Color != wallColor)
                {
                    wallPreferences.NormalBrush = new SolidColorBrush(wallColor);
                    wallPreferences.NormalBrush.Opacity = 0.8;
                    wallPreferences.MaterialBrush = wallPreferences.NormalBrush;
                    wallPreferences.MaterialBrush.Opacity = 0.8;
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
                // The label material and Gamma both come from the wall.
                return mWall.WallMaterial;
            }
        }

        /// <summary>
        /// Builds the picture mesh from the member outline, then appends the hole points to the
        /// outline points. The single wireframe therefore traces both the outer edge and the holes.
        /// The mesh itself was already taken from the outline before the append.
        /// </summary>
        private void SetupCrossSection()
        {
            if (pictureViewObject == null)
            {
                pictureViewObject = new System.Windows.Media.Media3D.GeometryModel3D();
            }

            MemberShapeController.ShapeOutlineData outline = MemberShapeController.GetOutlineInformation(mWall, 0.5);

            pictureViewObject.Geometry = outline.MeshGeometryWithEnds;
            pictureViewObject.Material = Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);
            outline.OutlinePoints.AddRange(outline.HolePoints);

            IVector3D localY = SectionToMemberLocalY(mWall);

            Point3D min, max;
            EndPositions(out min, out max, true);

            AddWireFrame(outline.OutlinePoints, min, max, localY, false, 4, true);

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
                GeometryModel3D gm = new GeometryModel3D();
                SetMaterial(false);
                lineViewVisuals.Children.Clear();
                gm.Material = Material;
                gm.Geometry = MemberLine;
                gm.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(gm);
            }

            base.RefreshGeometry();
            UpdateSnapPoints();
            refreshing = false;
        }


        /// <summary>
        /// Takes the center line positions at both ends of the member. Forced or material-quality
        /// positions are lowered by 0.25; for example, ends at Z 0 move to -0.25.
        /// </summary>
        private void EndPositions(out Point3D loc0, out Point3D loc1, bool forcePictureView)
        {
            loc0 = MemberCenterLineLocation(mWall, 0, forcePictureView);
            loc1 = MemberCenterLineLocation(mWall, 1, forcePictureView);

            if (forcePictureView || DrawingQuality == GraphicObjectLayer.DrawingQualityType.MATERIAL_QUALITY)
            {
                loc0.Z -= 0.25;
                loc1.Z -= 0.25;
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
                Point3D loc0, loc1;
                EndPositions(out loc0, out loc1, false);
                lineViewTransform.UpdateLineLocation(loc0, loc1, SectionToMemberLocalY(mWall), false, ModelFilter.Filter.ShowWallShrink, 1.0);
                pictureViewTransform.UpdateLineLocation(loc0, loc1, SectionToMemberLocalY(mWall), false, ModelFilter.Filter.ShowWallShrink, 1.0);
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
        /// Always rebuilds the section before the base update.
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
            // Places the label at the midpoint of the two center-line ends; for example, (0,0,0)
            // and (10,0,0) give (5,0,0). The member is used as the text direction. The block is
            // left out when both buffers are empty.
            get
            {
                List<GraphicText> list = new List<GraphicText>();
                string buf1;
                string buf2;
                GetMemberPropertyBuffers(out buf1, out buf2);

                if ((buf1.Length > 0) || (buf2.Length > 0))
                {
                    GraphicText tWallGraphicText = new GraphicText();
                    tWallGraphicText.Vector = mWall;
                    Point3D loc0 = MemberCenterLineLocation(mWall, 0, false);
                    Point3D loc1 = MemberCenterLineLocation(mWall, 1, false);
                    Point3D modelLocation = new Point3D((loc0.X + loc1.X) / 2.0,
                        (loc0.Y + loc1.Y) / 2.0, (loc0.Z + loc1.Z) / 2.0);

                    // In picture view, spacing follows the wall size, for example a Width of 0.3
                    // gives 0.45 in model units. Other views use pixel-based spacing.
                    if (Filter.DrawingQuality == IXRARIX.UI.Filters.GraphicQuality.PICTURE_VIEW)
                    {
                        tWallGraphicText.LineSpacing = mWall.Width * 1.5;
                    }
                    else
                    {
                        tWallGraphicText.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize * 2;
                    }
                    tWallGraphicText.Location3D = modelLocation;

                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        tWallGraphicText.Paragraph = new string[2];
                        tWallGraphicText.Paragraph[0] = buf1;
                        tWallGraphicText.Paragraph[1] = buf2;
                        list.Add(tWallGraphicText);
                    }
                    else if (buf1.Length > 0)
                    {
                        tWallGraphicText.Paragraph = new string[1];
                        tWallGraphicText.Paragraph[0] = buf1;
                        list.Add(tWallGraphicText);
                    }
                    else if (buf2.Length > 0)
                    {
                        tWallGraphicText.Paragraph = new string[1];
                        tWallGraphicText.Paragraph[0] = buf2;
                        list.Add(tWallGraphicText);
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
            if (Filter.ShowWallName)
            {
                string name = mWall.Name;
                addToBuffers(ref buf1, ref buf2, 256,
                    ref lineCounter, name);
            }
            if (Filter.ShowWallThickness)
            {
                toAdd = Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWall.Width,
                    ETUnitFormat.NICE_UNIT, -1, Showme);

                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
            if (Filter.ShowWallMaterial)
            {
                toAdd = ConcreteMaterial.ShortName;

                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
            if (Filter.ShowWallArea)
            {
                toAdd = Unit.show(ETUnit.AREA_LARGE_UNIT, mWall.Length * mWall.Height, ETUnitFormat.NICE_UNIT, -1, Showme);

                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
            if (Filter.ShowWallWeight)
            {
                toAdd = Unit.show(ETUnit.FORCE_UNIT, mWall.Weight(Gamma), ETUnitFormat.NICE_UNIT, -1, Showme);

                addToBuffers(ref buf1, ref buf2, 256, ref lineCounter, toAdd);
            }
        }
        #endregion
        /// <summary>
        /// Repositions both transforms before the base selection update.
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
            // Joins the name, Width "X" Height, the material, the weight and the length into lines
            // separated by newlines.
            get 
            {
                string flyOveName = "Wall: " + dataObject.Name + "\n";
                string sectionParameters = ((Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWall.Width,
                   ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)) + "X" + (Unit.show(ETUnit.LENGTH_SMALL_UNIT, mWall.Height,
                   ETUnitFormat.NICE_UNIT, -1 , ETShowUnit.SHOW_UNIT)));

                string flyOverType = flyOveName + " Type: " + sectionParameters;
                string flyOverMaterial = flyOverType + "\n Material: " + ConcreteMaterial.ShortName;
                string flyOverWeight = flyOverMaterial + "\n Weight: " + (Unit.show(ETUnit.FORCE_UNIT, mWall.Weight(Gamma)
   , ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
                string flyOverLength = flyOverWeight + "\n Length: " + (Unit.show(ETUnit.LENGTH_LARGE_UNIT, mWall.Length
   , ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
                return flyOverLength;



            }
        }

        /// <summary>
        /// Unit weight of the wall's own material, used to compute the weight shown in the labels
        /// and hover text.
        /// </summary>
        private double Gamma
        {
            get
            {
                return ConcreteMaterial.Gamma;
            }
        }
    }
}
