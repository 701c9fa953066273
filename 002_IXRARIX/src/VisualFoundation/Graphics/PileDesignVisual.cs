/*
 * Draws a designed pile in 3D. In line-view quality a shared, frozen mesh running from Z 0 to Z 1
 * is placed between two computed end points by a line transform. In full-view quality a
 * cross-section mesh with ends and a wireframe is built from the pile's section and rotation.
 * Static sizes, color, preferences and the mesh are shared by every instance and rebuilt when the
 * preferences-changed event fires, or on first read of Preferences while the mesh is null.
 * SetTransformation with Everything applies Shape before Position, and labels report the name and
 * the worst unity from the attached check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using System.Linq;
using Ab3d.DirectX;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Core.Geometry;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;


namespace IXRARIX.VisualFoundation.Graphics
{
    public class PileDesignVisual : VFBaseVisual3D
    {
        /// <summary>
        /// Shared by all instances and rebuilt together by UpdateStaticObjects.
        /// </summary>
        static private PreferenceData reactionPreferences;
        protected static MeshGeometry3D PileLine;
        public static int pileSize;
        public static int reactionArrowPixelLength;
        public static int reactionArrowPixelLineThickness;
        public static System.Windows.Media.Color reactionColor;

        static PileDesignVisual()
        {
            // reactionColor still holds its default value here, and PileLine stays null, so the
            // first read of Preferences rebuilds both from the current settings.
            reactionPreferences = new PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));
            PileLine = null;
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }
        
        /// <summary>
        /// Reads sizes and the reaction color from the global settings, then replaces the shared
        /// mesh. The mesh is frozen after building, so later changes must build a new mesh as this
        /// method does. Positions and indices are frozen before the mesh itself.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            reactionArrowPixelLength = GraphicSizes.NodalReactionLength;
            reactionArrowPixelLineThickness = GraphicSizes.NodalReactionThickness;

            reactionColor = ColorUtility.ToMediaColor(ProgramColors.PileReactionColorPreference.ColorValue);
            reactionPreferences = new PreferenceData(2.5, new SolidColorBrush(reactionColor), new SolidColorBrush(reactionColor));

            pileSize = GraphicSizes.MemberThickness;
            // The line runs from Z 0 to Z 1, so that lineViewTransform can stretch it to the
            // pile's real end points.
            PileLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), pileSize, 4, false, false);
            PileLine.Positions.Freeze();
            PileLine.TriangleIndices.Freeze();
            PileLine.Freeze();
        }

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        public PileDesignVisual(DesignPile mr, GraphicObjectLayer myLayer)
            : base(mr, VisualObjectType.DESIGN_OBJECT, myLayer)
        {
            mResult = mr;
            mPile = mr.Pile;
            Core.Utility.Debugging.AssertCondition(mPile != null, "bad pile");
            // This field only sets the label height in Text; the drawn length comes from the
            // PileLength property.
            pileLength = Management.VF.Controller.Project.Model.Thickness(mPile);

            dataObject = mr;
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM |
                VisualTransform.ETTransformType.LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);

            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);

            // Builds the full-view geometry right away and sets modelOffset, which EndPoints reads
            // later.
            SetupCrossSection();
        }

        protected override PreferenceData Preferences
        {
            get
            {
                // Covers the case where no preferences event has run yet.
                if (PileLine == null)
                    UpdateStaticObjects();
                return reactionPreferences;
            }
        }

        protected override void InitializeClass()
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Puts the plan position into modelOffset at Z 0.5 and builds the outline from the
        /// section, the negated Theta and the lengthened PileLength. It reuses pictureViewObject if
        /// one exists. The wireframe is built from end points computed with forcePictureView set,
        /// so its top keeps the boundary offset even in line view.
        /// </summary>
        private void SetupCrossSection()
        {
            modelOffset.X = mPile.X;
            modelOffset.Y = mPile.Y;
            modelOffset.Z = 0.5;
            if (pictureViewObject == null)
                pictureViewObject = new GeometryModel3D();
            MemberShapeController.ShapeOutlineData sod = MemberShapeController.GetOutlineInformation(mPile.Section, -mPile.Theta, PileLength);
            MeshGeometry3D g3d = sod.MeshGeometryWithEnds;
            pictureViewObject.Geometry = g3d;
            pictureViewObject.Material = Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);

            EndPoints(out Point3D p1, out Point3D p2, true);
            mWireFrame.LineThickness = 0.5;
            mWireFrame.Positions = MemberShapeController.WireFramePoints(sod, p1, p2, 0, localY, -1);
            mWireFrame.SetDXAttribute(DXAttributeType.IsPixelPositioning, 1.0);
            ClearPixelTransformations();
        }

        /// <summary>
        /// Takes the part of global Y that is square to the pile. For a direction of (0,0,1): x×Y
        /// gives (-1,0,0), and that crossed with x gives (0,1,0). A direction along Y gives the
        /// zero vector.
        /// </summary>
        Core.Geometry.Vector3D localY
        {
            get
            {
                Core.Interfaces.IVector3D x = mPile.DirectionVector;
                Core.Geometry.Vector3D z = new Core.Geometry.Vector3D(0, 1, 0);
                return x.Cross(z).Cross(x);
            }
        }
        
        /// <summary>
        /// The start point is raised by half the thickness of a boundary at the pile's plan point,
        /// if there is one. The end point is the offset plus PileLength along the direction, with
        /// no boundary raise. For example, with offset Z 0.5, boundary thickness 0.4, direction
        /// (0,0,-1) and PileLength 10.5, p1.Z is 0.7 and p2.Z is -10.
        /// </summary>
        private void EndPoints(out Point3D p1, out Point3D p2, bool forcePictureView)
        {
            double extraThickness = 0;
            double dx = this.PileLength * this.mPile.DirectionVector.X;
            double dy = this.PileLength * this.mPile.DirectionVector.Y;
            double dz = this.PileLength * this.mPile.DirectionVector.Z;
            if (Management.VF.Controller.Project.HasBoundaryAt(modelOffset.X, modelOffset.Y))
            {
                extraThickness = Management.VF.Controller.Project.BoundaryAt(modelOffset.X, modelOffset.Y).Mesh.Thickness / 2;
            }
            p1 = new Point3D(modelOffset.X, modelOffset.Y, modelOffset.Z + extraThickness);
            p2 = new Point3D(modelOffset.X + dx, modelOffset.Y + dy, modelOffset.Z + dz);
            // Outside the forced picture view, line-view qualities put the start back at Z 0.5,
            // ignoring the boundary.
            if (!forcePictureView)
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                    DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                    p1.Z = 0.5;
        }

        private double PileLength
        {
            get
            {
                // With no areas the pile is not lengthened. For example, a pile length of 10
                // with a thickest area of 0.5 gives 10.5.
                var maxThickness = VF.Controller.Project.Areas.Select(a => a.Mesh.Thickness).DefaultIfEmpty(0.0).Max();
                return this.mPile.Length + maxThickness;
            }
        }

        protected override void RefreshGeometry()
        {
            // While set, a Shape change in SetTransformation skips rebuilding the cross-section.
            refreshing = true;

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                // Each refresh wraps the shared frozen mesh in a new model. SetMaterial runs first
                // so that Material is current when it is assigned.
                GeometryModel3D g3d = new GeometryModel3D();

                SetMaterial(false);
                lineViewVisuals.Children.Clear();
                g3d.Material = Material;
                g3d.Geometry = PileLine;
                g3d.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(g3d);
            }
            base.RefreshGeometry();

            refreshing = false;
        }

        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // Base runs with the requested type first. Everything then recurses with Shape before
            // Position, because SetupCrossSection resets modelOffset and EndPoints reads it.
            Transform.Freeze();
            base.SetTransformation(type);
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
                        Point3D end;
                        Point3D start;
                        EndPoints(out start, out end, false);
                        // Both transforms get the same end points and up vector, so switching
                        // quality keeps the pile in place.
                        lineViewTransform.UpdateLineLocation(start, end, localY, false, false, 1);
                        pictureViewTransform.UpdateLineLocation(start, end, localY, false, false, 1);
                        break;
                    case ETGraphicChangeType.Shape:
                        // The cross-section is only rebuilt in full-view quality and outside
                        // RefreshGeometry.
                        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FULL_VIEW_QUALITY && !refreshing)
                            SetupCrossSection();
                        break;
                }
            }
        }

        public double[] PileTextureValues()
        {
            // Both entries hold the same value: a worst unity of 0.85 gives {0.85, 0.85}, and no
            // check gives {0, 0}.
            double value = WorstUnity();
            return new double[] { value, value };
        }

        public override List<GraphicText> Text
        {
            get
            {
                // Gives at most one label, with the name first when both filters are on, and an
                // empty list when neither is on.
                List<GraphicText> result = new List<GraphicText>();
                string[] texts = null;
                if (DesignFilter.Filter.ShowPileName)
                    texts = new string[] { mPile.Name };
                if (DesignFilter.Filter.ShowPileUnityValue)
                {
                    if (texts != null)
                        texts = new string[] { mPile.Name, UnityText() };
                    else
                        texts = new string[] { UnityText() };
                }
                if (texts != null)
                {
                    GraphicText t3d = new GraphicText();
                    t3d.Vector = new Core.Geometry.Vector3D(0, 0, 1);
                    t3d.Paragraph = texts;
                    // Sits above the plan point at half the field pileLength plus 0.1.
                    t3d.Location3D = new Point3D(mPile.X, mPile.Y, this.pileLength/2 + 0.1);
                    result.Add(t3d);
                }

                return result;
            }
        }

        public override string FlyOverText
        {
            get
            {
                return "Pile: " + mResult.Name + ", Unity Check: " + UnityText();
            }
        }

        private double WorstUnity()
        {
            // A missing check gives 0 here, while UnityText shows "Not Available" for the same
            // case.
            return mResult.Check?.WorstCaseUnity ?? 0;
        }

        private String UnityText()
        {
            if (mResult.Check != null)
                return Unit.show(ETUnit.UNITLESS_UNIT, WorstUnity(), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
            return "Not Available";
        }

        private Data.Structure.Pile mPile;
        private Data.Design.DesignPile mResult;
        /// <summary>
        /// Overwritten in the constructor from the model thickness.
        /// </summary>
        private double pileLength = 1;
        private bool refreshing;
    }
}
