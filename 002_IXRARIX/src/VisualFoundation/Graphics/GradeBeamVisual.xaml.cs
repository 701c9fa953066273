/*
 * Draws a grade beam member as a 3D visual in two ways: a line view that places one shared
 * unit-length mesh along the member through a transform, and a picture view that builds a solid
 * from the member's cross-section outline and adds a wireframe. The meshes, colour and preference
 * brushes are static and shared by every instance; UpdateStaticObjects rebuilds them when
 * preferences change or when first needed. SetTransformation positions both views from the end
 * points given by EndPositions, while RefreshGeometry and Update rebuild geometry, and a
 * refreshing flag keeps the shape step from rebuilding the cross-section mid-refresh. The class
 * also builds label and fly-over text from size, concrete material, weight and length.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Filters;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualFoundation.Graphics;

public class GradeBeamVisual : VFBaseVisual3D
{
    /// <summary>
    /// Pixel thickness taken from GraphicSizes.MemberThickness; the rigid mesh uses twice this
    /// value.
    /// </summary>
    public static int memberSize;

    public static System.Windows.Media.Color memberColor;

    protected double maxMemberDimension;

    protected Vector3D extrudeVector;

    protected static System.Windows.Media.SolidColorBrush mRigidLinkBrush;

    protected Member mMember;

    /// <summary>
    /// Hides the base preferences with one instance shared by all grade beams, so a change made
    /// through any instance is seen by all.
    /// </summary>
    public new static BaseVisual3D.PreferenceData memberPreferences;

    protected static MeshGeometry3D MemberLine;

    protected static MeshGeometry3D RigidLine;

    private bool refreshing;

    private static void OnPreferencesChange(object sender, EventArgs args)
    {
        UpdateStaticObjects();
    }

    /// <summary>
    /// memberSize and memberColor still hold their default values here, so these preferences last
    /// only until UpdateStaticObjects replaces them.
    /// </summary>
    static GradeBeamVisual()
    {
        mRigidLinkBrush = null;
        memberPreferences = new BaseVisual3D.PreferenceData(memberSize, Brushes.DimGray, new SolidColorBrush(memberColor), 0.8);
        MemberLine = null;
        RigidLine = null;
        // After this subscription, every later preference change rebuilds the shared meshes and
        // brushes for all grade beams at once.
        BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
    }

    public new static void UpdateStaticObjects()
    {
        // Sets size and colour first, because the preferences and both meshes built below read
        // them.
        memberSize = GraphicSizes.MemberThickness;
        memberColor = ColorUtility.ToMediaColor(ProgramColors.GradeBeamColor.ColorValue);
        memberPreferences = new BaseVisual3D.PreferenceData(memberSize, Brushes.DimGray, new SolidColorBrush(memberColor), 0.7);
        // The mesh runs from the origin to Z = 1, a unit length along Z, so each instance fits it
        // to its own member through lineViewTransform rather than building its own mesh.
        MemberLine = BaseVisual3D.Line(new Point3D(0.0, 0.0, 0.0), new Point3D(0.0, 0.0, 1.0), memberSize, 4, front: false, back: false);
        // Freezing the mesh and its collections makes them read-only in WPF, which lets one mesh
        // be shared by many GeometryModel3D instances.
        MemberLine.Positions.Freeze();
        MemberLine.TriangleIndices.Freeze();
        MemberLine.Freeze();
        RigidLine = BaseVisual3D.Line(new Point3D(0.0, 0.0, 0.0), new Point3D(0.0, 0.0, 1.0), memberSize * 2, 4, front: false, back: false);
        RigidLine.Positions.Freeze();
        RigidLine.TriangleIndices.Freeze();
        RigidLine.Freeze();
    }

    public GradeBeamVisual(Member m, VisualObjectType type, GraphicObjectLayer myLayer)
        : base(m, type, myLayer)
    {
        mMember = m;
        maxMemberDimension = Math.Max(m.Width, m.Height);
        Construct();
    }

    /// <summary>
    /// Builds the shared meshes the first time a grade beam needs them if no preference change has
    /// built them yet.
    /// </summary>
    protected override void InitializeClass()
    {
        if (MemberLine == null)
        {
            UpdateStaticObjects();
        }
    }

    private void Construct()
    {
        // Both transforms are moved together in SetTransformation from the same end points; only
        // the line view's transform carries the pixel and selection-expander flags.
        lineViewTransform = new IXRARIX.UI.Graphics.VisualTransform(IXRARIX.UI.Graphics.VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.LINE_TRANSFORM | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM);
        pictureViewTransform = new IXRARIX.UI.Graphics.VisualTransform(IXRARIX.UI.Graphics.VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM);
    }

    protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences
    {
        get
        {
            // Same lazy build as InitializeClass, so reading Preferences never sees a null mesh.
            if (MemberLine == null)
            {
                UpdateStaticObjects();
            }
            // If the colour has changed since the brush was made, one new brush at opacity 0.7
            // becomes the normal, material and line brush all at once; the second Opacity set acts
            // on that same object.
            if (mMember != null && memberPreferences.NormalBrush.Color != memberColor)
            {
                memberPreferences.NormalBrush = new System.Windows.Media.SolidColorBrush(memberColor);
                memberPreferences.NormalBrush.Opacity = 0.7;
                memberPreferences.MaterialBrush = memberPreferences.NormalBrush;
                memberPreferences.MaterialBrush.Opacity = 0.7;
                memberPreferences.LineBrush = memberPreferences.NormalBrush;
            }
            return memberPreferences;
        }
    }

    /// <summary>
    /// Every grade beam reports the project's single concrete, not a material of its own.
    /// </summary>
    private Concrete ConcreteMaterial => VF.Controller.Project.Model.Concrete;

    /// <summary>
    /// Builds the picture-view solid from the outline at offset 0 and reuses the existing
    /// GeometryModel3D when there is one.
    /// </summary>
    private void SetupCrossSection()
    {
        if (pictureViewObject == null)
        {
            pictureViewObject = new System.Windows.Media.Media3D.GeometryModel3D();
        }
        MemberShapeController.ShapeOutlineData outlineInformation = MemberShapeController.GetOutlineInformation(mMember, 0.0);
        pictureViewObject.Geometry = outlineInformation.MeshGeometryWithEnds;
        pictureViewObject.Material = Material;
        pictureViewObject.Transform = pictureViewTransform.Transform;
        pictureViewVisuals.Children.Clear();
        pictureViewVisuals.Children.Add(pictureViewObject);
        // Appending the hole points makes the wireframe trace hole edges as well as the outer
        // outline.
        outlineInformation.OutlinePoints.AddRange(outlineInformation.HolePoints);
        IXRARIX.Core.Interfaces.IVector3D defaultLocalYVector = SectionToMemberLocalY(mMember);
        // forcePictureView keeps the real Z and applies the offset shift even when the current
        // quality is a line view.
        EndPositions(out var loc, out var loc2, forcePictureView: true);
        AddWireFrame(outlineInformation.OutlinePoints, loc, loc2, defaultLocalYVector, front: false, 4, back: true);
        ClearPixelTransformations();
    }

    protected override void RefreshGeometry()
    {
        // While this flag is set, the shape branch of SetTransformation skips SetupCrossSection.
        refreshing = true;
        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
        {
            // Only line-view qualities get a new model here, built on the shared MemberLine mesh
            // and moved by the line-view transform.
            GeometryModel3D geometryModel3D = new GeometryModel3D();
            // Called before Material is read so the line model gets the current non-highlighted
            // material.
            SetMaterial(highlighted: false);
            lineViewVisuals.Children.Clear();
            geometryModel3D.Material = Material;
            geometryModel3D.Geometry = MemberLine;
            geometryModel3D.Transform = lineViewTransform.Transform;
            lineViewVisuals.Children.Add(geometryModel3D);
        }
        base.RefreshGeometry();
        UpdateSnapPoints();
        refreshing = false;
    }

    /// <summary>
    /// In picture quality, or when forced, dropped beams move +0.5 in Z and raised beams −0.5; a
    /// centre line at Z = 0 on a dropped beam ends up at Z = 0.5.
    /// </summary>
    private void EndPositions(out Point3D loc0, out Point3D loc1, bool forcePictureView)
    {
        loc0 = MemberCenterLineLocation(mMember, 0, forcePictureView);
        loc1 = MemberCenterLineLocation(mMember, 1, forcePictureView);
        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY || forcePictureView)
        {
            if (mMember.GradeBeamOffsetType == ETBeamOffset.DropppedBelowConcreteModel)
            {
                loc0.Z += 0.5;
                loc1.Z += 0.5;
            }
            else if (mMember.GradeBeamOffsetType == ETBeamOffset.RaisedAboveConcreteModel)
            {
                loc0.Z -= 0.5;
                loc1.Z -= 0.5;
            }
        }
    }

    /// <summary>
    /// Everything recurses into Shape and then Position, so the base method runs three times: once
    /// with Everything and once for each part.
    /// </summary>
    protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
    {
        // On the recursive calls Transform is already frozen from the first call.
        Transform.Freeze();
        base.SetTransformation(type);
        if (type == BaseVisual3D.ETGraphicChangeType.Everything)
        {
            SetTransformation(BaseVisual3D.ETGraphicChangeType.Shape);
            SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
            return;
        }
        switch (type)
        {
            case BaseVisual3D.ETGraphicChangeType.Position:
                {
                    // End points follow the current quality here, so in line views Z is flattened
                    // to 0 and no offset shift is applied.
                    EndPositions(out var loc, out var loc2, forcePictureView: false);
                    lineViewTransform.UpdateLineLocation(loc, loc2, SectionToMemberLocalY(mMember), flyOver: false, ModelFilter.Filter.ShowGradeBeamShrink);
                    pictureViewTransform.UpdateLineLocation(loc, loc2, SectionToMemberLocalY(mMember), flyOver: false, ModelFilter.Filter.ShowGradeBeamShrink);
                    break;
                }
            case BaseVisual3D.ETGraphicChangeType.Shape:
                // The cross-section is rebuilt only in picture quality, and not during
                // RefreshGeometry.
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY && !refreshing)
                {
                    SetupCrossSection();
                }
                break;
        }
    }

    public override void Update()
    {
        // Rebuilds the cross-section whatever the drawing quality, before the base update.
        SetupCrossSection();
        base.Update();
    }

    public override List<GraphicText> Text
    {
        get
        {
            GetMemberPropertyBuffers(out string buf, out string buf2);
            return MemberText(mMember, buf, buf2);
        }
    }

    /// <summary>
    /// Items go to the buffers in a fixed order: name, width X height, material, length, weight,
    /// each only if its filter switch is on; with all switches off both buffers stay empty.
    /// </summary>
    private void GetMemberPropertyBuffers(out string buf1, out string buf2)
    {
        buf1 = "";
        buf2 = "";
        int cnt = 1;
        ModelFilter filter = ModelFilter.Filter;
        _ = ResultFilter.Filter;
        ETShowUnit showUnit = ETShowUnit.SHOW_UNIT;
        if (filter.ShowGradeBeamName)
        {
            string substring = mMember.Name;
            addToBuffers(ref buf1, ref buf2, 256, ref cnt, substring);
        }
        if (filter.ShowGradeBeamShape)
        {
            string substring2 = Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.Width, ETUnitFormat.NICE_UNIT, -1, showUnit) + "X" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.Height, ETUnitFormat.NICE_UNIT, -1, showUnit);
            addToBuffers(ref buf1, ref buf2, 256, ref cnt, substring2);
        }
        if (filter.ShowGradeBeamMaterial)
        {
            addToBuffers(ref buf1, ref buf2, 256, ref cnt, ConcreteMaterial.ShortName);
        }
        if (filter.ShowGradeBeamLength)
        {
            string substring3 = Unit.show(ETUnit.LENGTH_LARGE_UNIT, mMember.Length, ETUnitFormat.NICE_UNIT, -1, showUnit);
            addToBuffers(ref buf1, ref buf2, 256, ref cnt, substring3);
        }
        if (filter.ShowGradeBeamWeight)
        {
            string substring4 = Unit.show(ETUnit.FORCE_UNIT, mMember.Weight(Gamma), ETUnitFormat.NICE_UNIT, -1, showUnit);
            addToBuffers(ref buf1, ref buf2, 256, ref cnt, substring4);
        }
    }

    public override void UpdateSelection()
    {
        // Moves both transforms to the current end points before the base selection update.
        SetTransformation(BaseVisual3D.ETGraphicChangeType.Position);
        base.UpdateSelection();
    }

    public static IXRARIX.Core.Interfaces.IVector3D SectionToMemberLocalY(Member member)
    {
        return CalculateSectionToMemberLocalY(member, member.Node1, member.Node2);
    }

    /// <summary>
    /// Shifts Beta by π, fills a 3×3 member transformation matrix, and returns its row 1 as the
    /// local Y vector.
    /// </summary>
    public static IXRARIX.Core.Interfaces.IVector3D CalculateSectionToMemberLocalY(Member member, IXRARIX.Core.Interfaces.IPoint3D p1, IXRARIX.Core.Interfaces.IPoint3D p2)
    {
        double beta = member.Beta - Math.PI;
        double[,] m = new double[3, 3];
        IXRARIX.FEA.Model.Member.MemberTransformationMatrix(p1, p2, beta, m);
        return new IXRARIX.Core.Geometry.Vector3D(m[1, 0], m[1, 1], m[1, 2]);
    }

    public override string FlyOverText
    {
        get
        {
            // Unlike Text, the fly-over always lists type, material, weight and length, whatever
            // the filter says.
            string text = "Grade Beam: " + dataObject.Name + "\n";
            string text2 = Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.Width, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + "X" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.Height, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            return text + " Type: " + text2 + "\n Material: " + ConcreteMaterial.ShortName + "\n Weight: " + Unit.show(ETUnit.FORCE_UNIT, mMember.Weight(Gamma), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + "\n Length: " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mMember.Length, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }
    }

    /// <summary>
    /// Concrete unit weight from the project model, passed to Member.Weight for both the label and
    /// the fly-over.
    /// </summary>
    private double Gamma => VF.Controller.Project.Model.Concrete.Gamma;
}
