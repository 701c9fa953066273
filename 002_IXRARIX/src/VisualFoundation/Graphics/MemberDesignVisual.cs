/*
 * Draws a design-view grade beam member and supplies its on-screen labels and tooltip text. Two
 * geometries are kept: a thin unit line mesh that every instance shares, used in line-view
 * quality, and a per-member cross-section mesh used in picture-view quality. Each one is placed by
 * its own VisualTransform from the member's center-line end points. The shared static state (size,
 * color, line mesh and preferences) is built lazily through InitializeClass and rebuilt whenever
 * BaseGraphics raises a preference change. Label and tooltip text come from DesignFilter switches
 * and from the member's design check, with unity values read through GetUnity.
 */
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core;
using Units = IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
    public class MemberDesignVisual : VFBaseVisual3D
    {
        /// <summary>
        /// The Static Item Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            // Rebuilds the shared static state, which every instance uses, whenever BaseGraphics
            // reports a preference change.
            UpdateStaticObjects();
        }

        /// <summary>
        /// Set by UpdateStaticObjects from GraphicSizes and ProgramColors; until that runs they
        /// keep their default values.
        /// </summary>
        public static int memberSize;
        public static Color memberColor;

        protected double maxMemberDimension;
        /// <summary>
        /// Shared line mesh from (0,0,0) to (0,0,1) that every instance reuses through its own
        /// lineViewTransform; null means UpdateStaticObjects has not yet run, which InitializeClass
        /// tests.
        /// </summary>
        protected static MeshGeometry3D MemberLine = null;
        protected Vector3D extrudeVector;
        protected DesignMember mDesignMember = null;
        public static PreferenceData memberPreferences;

        /// <summary>
        /// class constructor
        /// </summary>
        static MemberDesignVisual()
        {
            MemberLine = null;

            // memberSize and memberColor still hold default values here, so these preferences only
            // last until UpdateStaticObjects replaces them.
            memberPreferences = new PreferenceData(memberSize, Brushes.DimGray,
                    new SolidColorBrush(memberColor), 0.8);

            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Update the static objects
        /// </summary>
        public static void UpdateStaticObjects()
        {
            // redo backing fields for DesignFilter requirements
            memberSize = GraphicSizes.MemberThickness;
            memberColor = ColorUtility.ToMediaColor(ProgramColors.GradeBeamColor.ColorValue);

            memberPreferences = new PreferenceData(memberSize, Brushes.DimGray,
                        new SolidColorBrush(memberColor), 0.8);

            // Positions and indices are frozen first, but the mesh itself stays unfrozen until
            // texture coordinates have been added below.
            MemberLine = BaseVisual3D.Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), memberSize, 4, true, false);
            MemberLine.Positions.Freeze();
            MemberLine.TriangleIndices.Freeze();

            // Texture coordinates are generated only when the line builder did not supply one per
            // position.
            if (MemberLine.TextureCoordinates == null || MemberLine.TextureCoordinates.Count !=
                MemberLine.Positions.Count)
            {
                MemberLine.TextureCoordinates = new PointCollection();

                // U is the point's Z (0 at the start, 1 at the end); V steps by 1/(splices-1) and
                // wraps. For example, 8 positions give splices = 4 and V runs 0, 1/3, 2/3, ~1,
                // then restarts at 0 for the second half.
                double splices = ((double)MemberLine.Positions.Count) / 2;
                double add = 0;

                foreach (Point3D p3d in MemberLine.Positions)
                {
                    Point p = new Point(p3d.Z, add);
                    add += 1d / (splices - 1d);

                    if (add > 1d) add = 0;
                    MemberLine.TextureCoordinates.Add(p);
                }
            }

            // Freezing the finished mesh makes it unmodifiable, so every instance can share the
            // same object.
            MemberLine.Freeze();
        }

        /// <summary>
        /// class constructor a BaseGraphicMember
        /// </summary>
        public MemberDesignVisual(DesignMember m, VisualObjectType type, GraphicObjectLayer myLayer) : base(m, type, myLayer)
        {
            // Set after the base constructor runs, so base-class work that happens during
            // construction sees mDesignMember as null.
            mDesignMember = m;
            Construct();
        }

        /// <summary>
        /// this sets up all of our standard transforms we need for standard forces members.
        //  there is no need to do this again later when you do updates, but if you are reusing member,
        //  this might be worth doing.
        /// </summary>
        private void Construct()
        {
            // The line view combines pixel-size, line, offset and enlarged-selection behaviour;
            // the picture view only needs shape-line placement and offset.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM |
                 VisualTransform.ETTransformType.LINE_TRANSFORM |
                 VisualTransform.ETTransformType.OFFSET_TRANSFORM
                 | VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER
                );
            pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
                 VisualTransform.ETTransformType.OFFSET_TRANSFORM
                );

            SetupCrossSection();
        }

        #region Properties

        protected override void InitializeClass()
        {
            // Builds the shared mesh and preferences on first use if no preference change has
            // built them already.
            if (MemberLine == null) UpdateStaticObjects();
        }

        protected override PreferenceData Preferences {
            get
            {
                // memberPreferences is shared, so updating its brush to the project's concrete
                // color changes it for every member. The brush is replaced only when the color
                // differs.
                if (mDesignMember != null)
                {
                    var projectColor =
                        ColorUtility.ToMediaColor(VF.Controller.Project.Model.Concrete.Color);
                    if (memberPreferences.NormalBrush.Color != projectColor)
                        memberPreferences.NormalBrush = new SolidColorBrush(projectColor);
                }
                return memberPreferences;
            }
        }

        # endregion

        private void SetupCrossSection()
        {
            Vector3D v = new Vector3D();
            v.X = mDesignMember.Member.X;
            v.Y = mDesignMember.Member.Y;
            v.Z = mDesignMember.Member.Z;


            // The member vector (X, Y, Z) must be non-zero, or the section cannot be oriented
            // along a line.
            Debugging.AssertCondition(v.Length > 0, "zero length graphic member?");

            if (pictureViewObject == null) pictureViewObject = new GeometryModel3D();

            // The outline mesh includes end caps; pictureViewObject is reused across calls, and
            // only its geometry, material and transform are replaced.
            var meshpath = MemberShapeController.GetOutlineInformation(mDesignMember.Member, 0);
            MeshGeometry3D s = meshpath.MeshGeometryWithEnds;


            pictureViewObject.Geometry = s;
            pictureViewObject.Material = this.Material;
            pictureViewObject.Transform = pictureViewTransform.Transform;

            // Clearing first keeps exactly one section model in the picture view after each
            // rebuild.
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);
        }

        /// <summary>
        /// True only while RefreshGeometry runs, so Shape changes raised during it skip a second
        /// SetupCrossSection.
        /// </summary>
        bool refreshing = false;
        protected override void RefreshGeometry()
        {
            // I realize we are redoing our entire geometry, this is because we need the offsets to build properly
            // this is not desirable, but nessarcy for now.

            refreshing = true;

            // Only line-quality modes rebuild the shared-line model here; picture quality relies
            // on the cross-section built in SetupCrossSection.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY
                || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                lineViewVisuals.Children.Clear();
                GeometryModel3D memberObject = new GeometryModel3D();
                this.SetMaterial(false);
                memberObject.Material = this.Material;
                memberObject.Geometry = MemberLine;
                memberObject.Transform = lineViewTransform.Transform;
                lineViewVisuals.Children.Add(memberObject);

            }


            base.RefreshGeometry();
            refreshing = false;
        }

        protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // The base Transform is frozen before any placement is done.
            Transform.Freeze();
            base.SetTransformation(type);

            // Everything is split into a Shape pass followed by a Position pass, each going back
            // through this method.
            if (type == ETGraphicChangeType.Everything)
            {
                this.SetTransformation(ETGraphicChangeType.Shape);
                this.SetTransformation(ETGraphicChangeType.Position);

            }
            else if (type == ETGraphicChangeType.Position)
            {
                // Both views are placed between the member's center-line points at 0 and 1, with
                // the section's local Y and the grade beam shrink filter setting.
                Member M = mDesignMember.Member;
                lineViewTransform.UpdateLineLocation(
                    MemberCenterLineLocation(M, 0), MemberCenterLineLocation(M, 1),
                    GradeBeamVisual.SectionToMemberLocalY(M), false, ModelFilter.Filter.ShowGradeBeamShrink);
                pictureViewTransform.UpdateLineLocation(
                    MemberCenterLineLocation(M, 0), MemberCenterLineLocation(M, 1),
                    GradeBeamVisual.SectionToMemberLocalY(M), false, ModelFilter.Filter.ShowGradeBeamShrink);
            }
            else if (type == ETGraphicChangeType.Shape)
            {
                // The section mesh only matters in picture quality, so other modes skip the
                // rebuild.
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && !refreshing)
                {
                    SetupCrossSection();
                }
            }
        }

        public override void Update()
        {
            // this should update the color, amoung other things
            base.Update();
        }


        public double[] MemberTextureValues()
        {
            // Returns the current unity value twice, once for each texture axis.
            double u = this.GetUnity();

            return new double[] { u, u };
        }


        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> txt = new List<GraphicText>();
                string buf1, buf2;
                GetMemberPropertyBuffers(out buf1, out buf2);
                // Label text is built from the two buffers that GetMemberPropertyBuffers fills.
                return MemberText(mDesignMember.Member, buf1, buf2);
            }
        }

        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
            int expectedLength = 1;

            // After this piece of code was converted from C++, some of these checks for show were removed
            // because it's buggy.

            // first the name
            DesignFilter d = DesignFilter.Filter;
            // Used only by the size entry, so both dimensions are shown with their unit label.
            Units.ETShowUnit su = Units.ETShowUnit.SHOW_UNIT;

            // member name
            if (d.ShowMemberName)
            {
                string memberName = mDesignMember.Member.Name;
                // Entries are added in a fixed order: name, material, size, unity, then error or
                // warning status. Each one goes through addToBuffers with the same 256 limit and
                // the shared expectedLength.
                addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, memberName);
            }

            if (d.ShowGradeBeamMaterial)
            {
                string materialName = VF.Controller.Project.Model.Concrete.ShortName;
                addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, materialName);
            }

            // the size
            if (d.ShowModeledShape)
            {
                // Width and height are shown in the small length unit and joined with "X".
                string memberSize =
                    Units.Unit.show(Units.ETUnit.LENGTH_SMALL_UNIT, mDesignMember.Member.Width,
                        Units.ETUnitFormat.NICE_UNIT, -1, su) + "X" +
                    Units.Unit.show(Units.ETUnit.LENGTH_SMALL_UNIT, mDesignMember.Member.Height,
                        Units.ETUnitFormat.NICE_UNIT, -1, su);

                addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, memberSize);
            }

            // unity value
            if (d.ShowGradeBeamUnityValue)
            {
                var c = this.mDesignMember.Check;
                if (c != null)
                {
                    var unityDisplay = GetUnityDisplay();
                    addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, unityDisplay);

                    // Errors take precedence, so "(Warnings)" is added only when the check has no
                    // errors.
                    if (c.Errors.Any())
                    {
                        addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, $"(Errors)");
                    }
                    else if (c.Warnings.Any())
                    {
                        addToBuffers(ref buf1, ref buf2, 256, ref expectedLength, $"(Warnings)");
                    }
                }
            }
        }

        public override void UpdateSelection()
        {
            base.UpdateSelection();
        }


        public override string FlyOverText
        {
            get
            {
                string buf = "Grade Beam: " + this.dataObject.Name + "\n";

                var c = this.mDesignMember.Check;
                // With a check, the tooltip lists the unity line first, then every error, then
                // every warning, one per line.
                if (c != null)
                    buf += String.Join(Environment.NewLine,
                        MoreLinq.cons(GetUnityDisplay(), c.Errors).Concat(c.Warnings));
                else
                    buf += "Unity Value: Not yet calculated.";

                return buf;
            }
        }

        public double GetUnity()
        {
            var checkFilter = DesignFilter.Filter.GBUnityType;

            // With no check-type filter the worst unity over all checks is used; a missing check
            // yields 0.
            if (checkFilter == null)
            {
                return this.mDesignMember.Check?.WorstUnity ?? 0;
            }
            else
            {
                // A missing check, or no check of the filtered type, yields 0.
                var unity = this.mDesignMember.Check?.WorstCheckByType(checkFilter.Value)?.Unity;
                if (unity == null)
                    return 0;
                return (double)unity;
            }
        }

        private string GetUnityDisplay()
        {
            // The label names the filter's unity display, and the value is shown unitless with no
            // unit suffix.
            return
                $"{DesignFilter.Filter.GBUnityDisplay} Unity: " +
                Units.Unit.show(Units.ETUnit.UNITLESS_UNIT, GetUnity(), Units.ETUnitFormat.NICE_UNIT, 2,
                    Units.ETShowUnit.NO_UNIT);
        }
    }
}
