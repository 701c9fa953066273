/*
 * Draws a member load as load arrows and builds its value labels. RefreshGeometry asks the load
 * for its resultant on each global degree of freedom and draws a uniform line load for each
 * nonzero one. The load is drawn along every side of a compound wall's drawing shape, or from
 * Node1 to Node2 of any other member. The colours and PreferenceData are static, shared by every
 * instance, and rebuilt whenever the global preferences change. CreateGeometry records the label
 * anchor in loadPoint1, which the Text and label methods read later.
 */
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data;

using System;
using System.Windows.Media;
using System.Windows;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

using static IXRARIX.UI.Graphics.BaseVisual3D;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class MemberLoadVisual : VFBaseVisual3D
    {
        #region Public Static Properties
        /// <summary>
        /// Static colours read from the program colour preferences by UpdateStaticObjects; they
        /// keep their default values until that method first runs.
        /// </summary>
        private static Color loadColor;
        private static Color loadSelectionColor;
        private static Color loadHighlightColor;

        private static bool haveBeenInitialized = false;

        /// <summary>
        /// The load being drawn; its Element is the member or compound wall the arrows are placed
        /// on.
        /// </summary>
        private IXRARIX.VisualFoundation.Data.Loads.MemberLoad mLoad;
        /// <summary>
        /// Anchor for the value label: the midpoint of the last line load drawn, raised by the
        /// arrow length. It stays at its default origin until RefreshGeometry draws something.
        /// </summary>
        private Point3D loadPoint1;
        private Member mMember;

        /// <summary>
        /// Shared by all member load visuals. UpdateStaticObjects replaces this instance with one
        /// built from the current preference colours, so references held elsewhere can go stale.
        /// </summary>
        public static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData loadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));

        static private void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Subscribes once per type, so a preference change rebuilds the shared colours and brushes
        /// for every member load visual.
        /// </summary>
        static MemberLoadVisual()
        {
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        public static void UpdateStaticObjects()
        {
            loadColor = ProgramColors.MemberLoadColorPreference.ColorValue.ToMediaColor();
            loadSelectionColor = ProgramColors.MemberLoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = ProgramColors.HighlightedColorPreference.ColorValue.ToMediaColor();
            loadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));
        }
        #endregion //Public Static Properties
        #region Constructors and Destructors

        /// <summary>
        /// Line view and picture view share one transform object, so a pixel-based change to one
        /// affects the other.
        /// </summary>
        public MemberLoadVisual(MemberLoad load, GraphicObjectLayer layer) : base(load, VisualObjectType.MODEL_OBJECT, layer)
        {
            mLoad = load;
            mMember = load.Element;

            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            pictureViewTransform = lineViewTransform;
        }

        #endregion //Constructors and Destructors
        #region Protected Functions
        /// <summary>
        /// The static flag makes the colour setup run only on the first call across all instances.
        /// After that, only the preferences event refreshes the colours.
        /// </summary>
        protected override void InitializeClass()
        {
            if (haveBeenInitialized == false)
            {
                UpdateStaticObjects();
            }
            haveBeenInitialized = true;
        }

        protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences => loadPreferences;

        protected override void RefreshGeometry()
        {

            // The arrows are rebuilt from scratch on each refresh. Drawing happens only when
            // IsValid returns null; otherwise the collection stays empty.
            lineViewVisuals.Children.Clear();
            if (this.mLoad.IsValid() == null)
            {
                foreach (GlobalDOF dof in DegreesOfFreedom.DOFs)
                {
                    double mag = mLoad.Resultant(dof);
                    if (mag.NotZero())
                    {
                        CreateGeometry(dof, mag);
                    }
                }
            }

            // Both view qualities use the same arrow visuals rather than separate picture-view
            // geometry.
            pictureViewVisuals = lineViewVisuals;

            base.RefreshGeometry();
        }
        /// <summary>
        /// Works out the drawing height ofZ and sends one line segment, or one per wall side, to
        /// ApplyLineLoad. Outside the two picture-view qualities, ofZ stays 0.
        /// </summary>
        private void CreateGeometry(GlobalDOF dir, double mag)
        {
            double height = mLoad.Element.Height;
            IPoint3D point = null;
            if (mLoad.Element is CompoundWall)
            {
                point = ((CompoundWall)mLoad.Element).Center;
            }
            else
            {
                point = mLoad.Element.MidPoint();
            }

            double thickness = VF.Controller.Project.Model.Thickness(point.X, point.Y);
            double ofZ = 0;

            // In picture view the arrows sit above the solid shape. For example, member height 2
            // and model thickness 1 at the midpoint give ofZ = 2 + 0.5 + 1 = 3.5. A grade beam
            // dropped below the model starts from 0 instead of the height, giving 1.5.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
            {
                if (mLoad.Element is IXRARIX.VisualFoundation.Data.Structure.CompoundWall)
                {
                    ofZ = height + thickness / 2;
                }
                else
                {
                    if (mLoad.Element.Source == MemberSource.GradeBeam)
                    {
                        switch (mLoad.Element.GradeBeamOffsetType)
                        {
                            case ETBeamOffset.DropppedBelowConcreteModel:
                                ofZ = 0 + thickness / 2;
                                break;
                            case ETBeamOffset.CenteredOnConcreteModel:
                                ofZ = height + thickness / 2;
                                break;
                            case ETBeamOffset.RaisedAboveConcreteModel:
                                ofZ = height + thickness / 2;
                                break;
                        }
                    }
                    else
                    {
                        ofZ = height + thickness / 2;
                    }
                }
                // The extra unit is added in every picture-view case, so the arrows sit just above
                // the computed surface.
                ofZ = ofZ + 1;
            }


            this.ClearPixelTransformations();

            if (mLoad.Element is IXRARIX.VisualFoundation.Data.Structure.CompoundWall)
            {
                // Each side of the wall outline gets its own line load of the same magnitude. Its
                // local X runs along the side and its local Y is the global Y axis.
                Polygon3D shape = ((IXRARIX.VisualFoundation.Data.Structure.CompoundWall)mLoad.Element).GetDrawingShape;
                var localY = new Vector3D(0, 1, 0);
                foreach (ILine3D mySide in shape.Sides)
                {
                    IPoint3D pS = mySide.StartPoint;
                    IPoint3D pE = mySide.EndPoint;
                    Vector3D localX = new Vector3D(pE.X - pS.X, pE.Y - pS.Y, pE.Z - pS.Z);
                    localX.Normalize();
                    Vector3D localZ = Vector3D.CrossProduct(localX, localY);
                    this.ApplyLineLoad(ofZ, dir, mag, pS, pE, localX, localY, localZ);
                }
            }
            else
            {
                IXRARIX.VisualFoundation.Data.Structure.Node pS = mLoad.Element.Node1;
                IXRARIX.VisualFoundation.Data.Structure.Node pE = mLoad.Element.Node2;
                Vector3D localX = new Vector3D(mLoad.Element.LocalX.X, mLoad.Element.LocalX.Y, mLoad.Element.LocalX.Z);
                Vector3D localY = new Vector3D(mLoad.Element.LocalY.X, mLoad.Element.LocalY.Y, mLoad.Element.LocalY.Z);
                Vector3D localZ = new Vector3D(mLoad.Element.LocalZ.X, mLoad.Element.LocalZ.Y, mLoad.Element.LocalZ.Z);
                this.ApplyLineLoad(ofZ, dir, mag, pS, pE, localX, localY, localX);
            }
        }
        /// <summary>
        /// Draws one uniform line load at height ofZ between the plan positions of pS and pE. Both
        /// offsets are zero, so the ends keep their X and Y exactly.
        /// </summary>
        private void ApplyLineLoad(double ofZ, GlobalDOF dir, double mag, IPoint3D pS, IPoint3D pE, Vector3D dirx, Vector3D diry, Vector3D dirz)
        {
            bool negativeLoad = mag < 0;
            double offsetX = 0;
            double offsetY = 0;
            Point3D point1 = new Point3D(pS.X + offsetX, pS.Y + offsetY, ofZ);
            loadPoint1 = point1;
            Point3D p2 = new Point3D(pE.X + offsetX, pE.Y + offsetY, ofZ);
            // Only RX and RY are drawn as rotation arrows. RZ falls through to the X direction
            // below and is drawn as a plain arrow.
            bool isRotation = (dir == GlobalDOF.RX || dir == GlobalDOF.RY);

            // DX, RX and RZ point along X, DY and RY along Y, and DZ along Z. The sign of the
            // magnitude is passed separately as negativeLoad.
            Vector3D orthogonalLoadDirection = new Vector3D(1, 0, 0);
            if (dir == GlobalDOF.DY || dir == GlobalDOF.RY)
            {
                orthogonalLoadDirection = new Vector3D(0, 1, 0);
            }
            else if (dir == GlobalDOF.DZ)
            {
                orthogonalLoadDirection = new Vector3D(0, 0, 1);
            }

            this.CreateUniformLineLoad(point1, p2, true, negativeLoad, orthogonalLoadDirection, ref lineViewVisuals, 1.0, isRotation, null, true);
            // When a wall has several sides, each call overwrites this point, so the label sits
            // over the last side drawn. The Z lift converts the arrow length from pixels with
            // PixelSize, placing the anchor near the arrow tips.
            loadPoint1 = new Point3D((point1.X + p2.X) / 2, (point1.Y + p2.Y) / 2, (point1.Z + p2.Z) / 2);
            loadPoint1.Z += BaseVisual3D.loadArrowPixelLength * BaseGraphics.PixelSize;
        }



        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // This is public class does not reuire extra transformations.
        }

        #endregion // Protected Functions
        #region Public Functions

        /// <summary>
        /// Returns an empty list when load values are switched off in the model filter, so labels
        /// disappear without the geometry changing.
        /// </summary>
        public override System.Collections.Generic.List<GraphicText> Text
        {
            get
            {
                List<GraphicText> listOfTexts = new List<GraphicText>();

                if (ModelFilter.Filter.ShowLoadValues)
                {
                    listOfTexts = GetLoadingText();
                }
                return listOfTexts;
            }
        }
        /// <summary>
        /// Builds one multi-line label from FlyOverText, anchored at loadPoint1 and raised by the
        /// height of its lines.
        /// </summary>
        private System.Collections.Generic.List<GraphicText> GetLoadingText()
        {
            System.Collections.Generic.List<GraphicText> loadText = new System.Collections.Generic.List<GraphicText>();
            if (this.mLoad.IsValid() == null)
            {
                string text = this.FlyOverText;
                GraphicText tboz = new GraphicText();
                // FlyOverText starts each entry with a newline, so the first paragraph entry is
                // empty. Two nonzero resultants give three entries, which lifts the label by three
                // character heights times PixelSize.
                tboz.Paragraph = text.Split(new char[] { '\n' });
                tboz.Location3D = this.loadPoint1;

                double textHeightCharacters = tboz.Paragraph.Length;
                double height = textHeightCharacters * IXRARIX.UI.Graphics.BaseGraphics.SingleCharacterHeight * IXRARIX.UI.Graphics.BaseGraphics.PixelSize;
                tboz.Location3D.Z += height;

                loadText.Add(tboz);
            }
            return loadText;
        }
        /// <summary>
        /// Returns null for an invalid load. Otherwise it holds one "\n title: value" line per
        /// nonzero resultant, formatted in moment units for rotations and force units otherwise, or
        /// "" if every resultant is zero.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string s = null;
                if (mLoad.IsValid() == null)
                {
                    s = "";
                    foreach (GlobalDOF dof in DegreesOfFreedom.DOFs)
                    {
                        double mag = mLoad.Resultant(dof);
                        if (mag.NotZero())
                        {
                            s = s + "\n " + loadTitle(dof) + ": " + Unit.show(DegreesOfFreedom.IsRotation(dof) ? ETUnit.ROTATING_MOMENT_UNIT : ETUnit.FORCE_UNIT, mag);
                        }
                    }
                }
                return s;
            }
        }

        /// <summary>
        /// Maps each global degree of freedom to its display title. Any value not listed returns
        /// null.
        /// </summary>
        internal static string loadTitle(GlobalDOF dof)
        {
            switch (dof)
            {
                case GlobalDOF.DX:
                    return "Sliding Fx";
                case GlobalDOF.DY:
                    return "Sliding Fy";
                case GlobalDOF.DZ:
                    return "Axial Fz";
                case GlobalDOF.RX:
                    return "Moment X";
                case GlobalDOF.RY:
                    return "Moment Y";
                case GlobalDOF.RZ:
                    return "Moment Z";
            }
            return null;
        }
        #endregion //Public Functions
    }
}
