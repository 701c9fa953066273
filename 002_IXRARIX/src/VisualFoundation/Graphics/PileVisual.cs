/*
 * Draws a pile and builds its labels, keeping one line-view and one picture-view form. In line
 * view, every pile shares one frozen static unit-length mesh along Z, and lineViewTransform places
 * and stretches it. In picture view, SetupCrossSection extrudes the section outline over the pile
 * length and adds a wireframe. SetTransformation turns an Everything change into a Shape step and
 * then a Position step, and the refreshing flag keeps RefreshGeometry from rebuilding the cross
 * section during its own pass. Static size, colour, preferences and mesh are shared by all piles
 * and rebuilt when preferences change.
 */
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Ab3d.DirectX;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
namespace IXRARIX.VisualFoundation.Graphics
{
    public class PileVisual : VFBaseVisual3D
    {
        #region Public Static Data Members

        /// <summary>
        /// Line-view pile diameter, three times the member thickness, filled in by
        /// UpdateStaticObjects.
        /// </summary>
        public static int pileSize;
        public static Color pileColor;
        #endregion //Public Static Data Members
        #region Public Static Functions

        static private void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        static PileVisual()
        {
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        /// <summary>
        /// Rebuilds the shared size, colour, PreferenceData and unit mesh from the current
        /// preferences. The mesh runs from the origin to (0,0,1) and is frozen so every pile visual
        /// can share it unchanged.
        /// </summary>
        public static void UpdateStaticObjects()
        {
           pileSize = GraphicSizes.MemberThickness * 3;
           pileColor = ProgramColors.PileColorPreference.ColorValue.ToMediaColor();
           pilePreferences = new PreferenceData(pileSize, Brushes.DimGray, new SolidColorBrush(pileColor), 0.8);
            PileLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), pileSize, 16, true, false);
            PileLine.Positions.Freeze();
            PileLine.TriangleIndices.Freeze();
            PileLine.Freeze();
        }

        #endregion //Public Static Functions
        #region Protected Data Members

        /// <summary>
        /// Longest side of the pile section, read at construction. It sets label line spacing in
        /// picture view.
        /// </summary>
        protected double maxMemberDimension;
        protected Vector3D extrudeVector;
        protected Pile mPile;
        #endregion //Protected Data Members
        #region Public Static Data Members

        /// <summary>
        /// This initializer runs before UpdateStaticObjects has set the size and colour.
        /// UpdateStaticObjects and the Preferences getter later replace or change it.
        /// </summary>
        public static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData pilePreferences = new PreferenceData(pileSize, Brushes.DimGray, new SolidColorBrush(pileColor), 0.8);
        #endregion //Public Static Data Members
        #region Protected Static Data Members

        /// <summary>
        /// Doubles as the "statics not yet built" marker: null means UpdateStaticObjects has not
        /// run.
        /// </summary>
        protected static MeshGeometry3D PileLine = null;
        #endregion //Protected Static Data Members
        #region Constructors and Destructors

        public PileVisual(Pile p, VisualObjectType type, GraphicObjectLayer myLayer) : base(p, type, myLayer)
        {
            mPile = p;
            maxMemberDimension = p.LongestSide;
            Construct();
        }

        #endregion //Constructors and Destructors
        #region Protected Functions

        protected override void InitializeClass()
        {
            if (PileLine == null)
            {
                UpdateStaticObjects();
            }
        }
		/// <summary>
		/// Line view combines pixel sizing in plan, line placement, offset and the larger selection
		/// area. Picture view uses the shape-line and offset transforms only.
		/// </summary>
		private void Construct()
		{
			lineViewTransform = new IXRARIX.UI.Graphics.VisualTransform(IXRARIX.UI.Graphics.VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM
			| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.LINE_TRANSFORM
			| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM
			| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);
			pictureViewTransform = new IXRARIX.UI.Graphics.VisualTransform(IXRARIX.UI.Graphics.VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM);
		}

		/// <summary>
		/// Because pilePreferences is static, changing its brush here changes it for every pile
		/// visual. The brush is replaced only when the colour has changed.
		/// </summary>
		protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                // Snap attributes are stored in Preferences. Therefore, make sure we have them initialized
                if (PileLine == null)
				{
                    UpdateStaticObjects();
				}
                if(mPile != null)
				{
                    Color c;
                    c = pileColor;
					if (pilePreferences.NormalBrush.Color != c)
					{
						pilePreferences.NormalBrush = new SolidColorBrush(c);
                        // The line brush is pointed at the same brush object, so both render in
                        // the pile colour.
                        pilePreferences.LineBrush = pilePreferences.NormalBrush;
                    }
                }
                return pilePreferences;
            }
        }

        /// <summary>
        /// Places the pile at its plan position with Z = 0.5, then builds the extruded section mesh
        /// with end caps, rotated by the negative of Theta and PileLength long. It also builds the
        /// matching wireframe, using picture-view end points regardless of the current quality.
        /// </summary>
        private void SetupCrossSection()
        {
            modelOffset.X = this.mPile.X;
            modelOffset.Y = this.mPile.Y;
            modelOffset.Z = 0.5;
            if (pictureViewObject == null)
            {
                pictureViewObject = new GeometryModel3D();
            }
            var outlineData = MemberShapeController.GetOutlineInformation(this.mPile.Section, -this.mPile.Theta, this.PileLength);

            var mesh1 = outlineData.MeshGeometryWithEnds;

            pictureViewObject.Geometry = mesh1;
            pictureViewObject.Material = Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);

            Point3D p1, p2;
            EndPoints(out p1, out p2, true);
            mWireFrame.LineThickness = 0.5;
            mWireFrame.Positions = MemberShapeController.WireFramePoints(outlineData, p1, p2, 0, this.localY);
            mWireFrame.SetDXAttribute(DXAttributeType.RenderingOrder, 1d);

            ClearPixelTransformations();
        }

        /// <summary>
        /// Set only for the duration of RefreshGeometry. While it is set, a Shape change in
        /// SetTransformation does not rebuild the cross section.
        /// </summary>
        private bool refreshing;
        protected override void RefreshGeometry()
        {
            refreshing = true;
            // Only line-view qualities get a new model built on the shared mesh. In picture view
            // the existing pictureViewVisuals are left to the base refresh.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                GeometryModel3D gModel = new GeometryModel3D();
                SetMaterial(false);
                lineViewVisuals.Children.Clear();
                gModel.Material = Material;
                gModel.Geometry = PileLine;
                gModel.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(gModel);
            }
            base.RefreshGeometry();
            // Snap points are updated after the base refresh, once the geometry for the current
            // quality exists.
            UpdateSnapPoints();
            refreshing = false;
        }

        /// <summary>
        /// Builds a side axis square to the pile direction from two cross products with global Y.
        /// For a vertical pile with direction (0,0,-1), the first product is (1,0,0) and the result
        /// is (0,1,0). A direction parallel to Y gives a zero vector.
        /// </summary>
        private IXRARIX.Core.Geometry.Vector3D localY
        {
            get
            {
                IVector3D x = mPile.DirectionVector;
                IVector3D Z = IXRARIX.Core.Interfaces.IVector3DExtensions.Cross(x, new IXRARIX.Core.Geometry.Vector3D(0, 1, 0));
                return IXRARIX.Core.Interfaces.IVector3DExtensions.Cross(Z, x);
            }
        }

        /// <summary>
        /// Top point p1 is raised by half the thickness of the boundary mesh at the pile position,
        /// if there is one. Bottom point p2 is PileLength along the direction from the unraised
        /// offset. For example, offset Z 0.5, mesh thickness 1, direction (0,0,-1) and PileLength
        /// 10 give p1.Z = 1.0 and p2.Z = -9.5.
        /// </summary>
        private void EndPoints(out Point3D p1, out Point3D p2, bool forcePictureView)
        {
            double thickness = 0;
            double dx = PileLength * mPile.DirectionVector.X;
            double dy = PileLength * mPile.DirectionVector.Y;
            double dz = PileLength * mPile.DirectionVector.Z;

            if (VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y))
            {
                thickness = VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness / 2;
            }


            p1 = new Point3D(modelOffset.X, modelOffset.Y, modelOffset.Z + thickness);
            p2 = new Point3D(modelOffset.X + dx, modelOffset.Y + dy, modelOffset.Z + dz);

            // In line view the top is pinned back to Z 0.5 unless picture-view points were
            // requested, as the wireframe does.
            if (!forcePictureView)
            {
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                {
                    p1.Z = 0.5;
                }
            }
        }

        protected override void SetTransformation(IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType type = IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything)
        {
            // overriden base class
            Transform.Freeze();
            base.SetTransformation(type);

            // Everything is split into a Shape pass and then a Position pass, each running the
            // base method too. The return keeps the switch below from handling Everything itself.
            if (type == ETGraphicChangeType.Everything)
            {
                SetTransformation(ETGraphicChangeType.Shape);
                SetTransformation(ETGraphicChangeType.Position);
                return;
            }
            switch (type)
            {
                case ETGraphicChangeType.Position:
                    Point3D p1, p2;
                    EndPoints(out p1, out p2, false);
                    lineViewTransform.UpdateLineLocation(p1, p2, localY, false, false);
                    pictureViewTransform.UpdateLineLocation(p1, p2, localY, false, false);
                    break;
                case ETGraphicChangeType.Shape:
                    // The cross section is rebuilt only in opaque picture view and only outside
                    // RefreshGeometry. Transparent picture view and line view skip it.
                    if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY || refreshing == true)
                        break;
                    SetupCrossSection();
                    break;
            }
        }

        #endregion // Protected Functions
        #region Public Functions

        public override void Update()
        {
            SetupCrossSection(); // Added to make sure shape area and width height are correct.
            base.Update();
        }

        /// <summary>
        /// Returns at most one label holding one or two lines, or an empty list when both property
        /// buffers are empty.
        /// </summary>
        public override System.Collections.Generic.List<GraphicText> Text
        {
            get
            {
                System.Collections.Generic.List<GraphicText> returnList = new System.Collections.Generic.List<GraphicText>();
                string data;
                string data2;

                GetMemberPropertyBuffers(out data, out data2);
                if (data.Length > 0 || data2.Length > 0)
                {
                    GraphicText t = new GraphicText();

                    t.Vector = new IXRARIX.Core.Geometry.Vector3D(0, 0, -1);

                    // The label sits halfway between the pile point and a point PileLength
                    // straight below it, whatever the pile direction, and the text runs downward.
                    Point3D begin = mPile.ToMediaPoint3D();
                    Point3D middle = new Point3D(begin.X, begin.Y, begin.Z);

                    middle.Z -= PileLength;
                    Point3D offset = new Point3D((begin.X + middle.X) / 2, (begin.Y + middle.Y) / 2, (begin.Z + middle.Z) / 2);

                    // Picture view spaces lines by 1.5 times the longest section side in model
                    // units. Other views use a pixel-based spacing: the preference pixel size
                    // times the global PixelSize, doubled.
                    if (Filter.DrawingQuality == IXRARIX.UI.Filters.GraphicQuality.PICTURE_VIEW)
                    {
                        t.LineSpacing = this.maxMemberDimension * 1.5;
                    }
                    else
                    {
                        t.LineSpacing = this.Preferences.PixelSize * IXRARIX.UI.Graphics.BaseGraphics.PixelSize * 2;
                    }

                    t.Location3D = offset;
                    if (data.Length > 0 && data2.Length > 0)
                    {
                        t.Paragraph = new string[2];
                        t.Paragraph[0] = data;
                        t.Paragraph[1] = data2;
                        returnList.Add(t);
                    }
                    else if (data.Length > 0)
                    {
                        t.Paragraph = new string[1];
                        t.Paragraph[0] = data;
                        returnList.Add(t);
                    }
                    else if (data2.Length > 0)
                    {
                        t.Paragraph = new string[1];
                        t.Paragraph[0] = data2;
                        returnList.Add(t);
                    }
                }
                return returnList;
            }
        }
        /// <summary>
        /// The drawn length is the pile length plus the thickest area mesh in the project, so a
        /// pile under a thinner area still reaches below the deepest slab. With no areas the
        /// added thickness is zero.
        /// </summary>
        private double PileLength => VF.Controller.Project.Areas.Select(a => a.Mesh.Thickness).DefaultIfEmpty(0).Max() + this.mPile.Length;
        /// <summary>
        /// Adds the pile name and then its size text to the two buffers, each only when its model
        /// filter switch is on. Both buffers start empty, so with both switches off, Text returns
        /// nothing.
        /// </summary>
        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
            int offset = 1;

            ModelFilter filt = ModelFilter.Filter;
            if (filt.ShowPileName)
            {
                string data = mPile.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref offset, data);
            }

			if (filt.ShowPileShape)
			{
				string data = "";
				ETShowUnit su = ETShowUnit.SHOW_UNIT;
				// The circle test comes before the square test, so a pile that reports both shows
				// as a circle. A circle and a square each show Width only, while other shapes show
				// width and height.
				if (mPile.IsCircle == true)
				{
					data += " Rad. - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su);
				}
				else if (mPile.IsSquare == true)
				{
					data += " Sq. - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su);
				}
				else
				{
					data = " W - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su) + ", H - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Height, ETUnitFormat.NICE_UNIT, -1, su);
				}
				addToBuffers(ref buf1, ref buf2, 256, ref offset, data);
			}

		}

        /// <summary>
        /// Recomputes the position transforms before the base selection update, so the selection
        /// follows the current end points.
        /// </summary>
        public override void UpdateSelection()
        {
            this.SetTransformation(ETGraphicChangeType.Position);
            base.UpdateSelection();
        }

        /// <summary>
        /// Starts with the pile name on its own line, then adds one size line for circles and
        /// squares or two lines for other shapes, using the same shape tests as the label.
        /// </summary>
        public override String FlyOverText
        {
            get
            {
                ETShowUnit su = ETShowUnit.SHOW_UNIT;
                string flyText = "Pile: " + dataObject.Name + "\n";
				if (mPile.IsCircle == true)
                {
                    flyText += " Radius = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su);
                }
                else if (mPile.IsSquare == true)
                {
                    flyText += " Size = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su);
                }
                else
                {
                    flyText += " Width = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Width, ETUnitFormat.NICE_UNIT, -1, su)
                        + "\n Height = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mPile.Height, ETUnitFormat.NICE_UNIT, -1, su);
                }
                return flyText;
            }
        }

        #endregion //Public Functions

    }
}
