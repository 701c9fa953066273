/*
 * Shared base for this program's 3D visuals, filling in the abstract parts of BaseVisual3D from
 * application state. Visibility depends on the layer, the active view mode and whichever of the
 * model, result or design filters matches the object type, and drawing brushes follow that
 * filter's colour mode. It also works out load-arrow counts and snap points for members and areas.
 * Its helpers give centre-line positions and label text to member visuals such as GradeBeamVisual.
 * Static colours and sizes are copied from program preferences into the base class whenever
 * preferences change.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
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
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualFoundation.Graphics;

public abstract class VFBaseVisual3D : BaseVisual3D
{
    protected Vector3D modelOffset;

    private static void OnPreferencesChange(object sender, EventArgs args)
    {
        UpdateStaticObjects();
    }

    /// <summary>
    /// The preference values are stored into the base statics before
    /// BaseVisual3D.UpdateStaticObjects is called, so that call sees the new colours and sizes.
    /// </summary>
    public new static void UpdateStaticObjects()
    {
        BaseVisual3D.selectedMaterialColor = ColorUtility.ToMediaColor(ProgramColors.SelectedMaterialColorPreference.ColorValue);
        BaseVisual3D.highlightedColor = ColorUtility.ToMediaColor(ProgramColors.HighlightedColorPreference.ColorValue);
        BaseVisual3D.adornerColor = ColorUtility.ToMediaColor(ProgramColors.AdornerColorPreference.ColorValue);
        BaseVisual3D.AdornerPixelSize = GraphicSizes.AdornerSize;
        BaseVisual3D.loadArrowPixelLength = GraphicSizes.LoadArrowLength;
        BaseVisual3D.loadArrowPixelLineThickness = GraphicSizes.LoadArrowThickness;
        BaseVisual3D.UpdateStaticObjects();
    }

    static VFBaseVisual3D()
    {
        BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
    }

    public VFBaseVisual3D(BaseData o, VisualObjectType type, GraphicObjectLayer layer)
        : base(o, type, layer)
    {
    }

    /// <summary>
    /// Objects hidden by their filter or layer are never visible; otherwise the object type must
    /// match the active view mode.
    /// </summary>
    public override bool CurrentlyVisible
    {
        get
        {
            if (!FilterVisible || !BaseVisual3D.IsLayerVisible(myLayer))
            {
                return false;
            }
            switch (ObjectType)
            {
                case VisualObjectType.MODEL_OBJECT:
                    {
                        if (BaseGraphics.ActiveViewType != GraphicMode.Model)
                        {
                            return false;
                        }
                        if (dataObject is IXRARIX.VisualFoundation.Data.Loads.Load load3)
                        {
                            // A load shows only when its parent service case is the same object as
                            // the filter's visible service case; with no visible case, none show.
                            return (object)load3.Parent == ModelFilter.Filter.VisibleServiceCase;
                        }
                        return true;
                    }
                case VisualObjectType.RESULT_OBJECT:
                    if (BaseGraphics.ActiveViewType != GraphicMode.Results)
                    {
                        return false;
                    }
                    if (dataObject is Result result)
                    {
                        // With no project open, or when the result has no case, the result is
                        // hidden.
                        ResultCase resultCase = (VF.Controller.IsProjectOpen ? VF.Controller.Project.FindCase(result) : null);
                        return resultCase != null && resultCase == ResultFilter.Filter.VisibleResultCase;
                    }
                    return true;
                case VisualObjectType.DESIGN_OBJECT:
                    return BaseGraphics.ActiveViewType == GraphicMode.Design;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Results are amplified only for layers owned by a ResultLayers; any other layer, or none,
    /// gives 0.
    /// </summary>
    protected override double DisplacementAmplificationFactor
    {
        get
        {
            if (myLayer == null || myLayer.Parent == null)
            {
                return 0.0;
            }
            if (myLayer.Parent is ResultLayers resultLayers)
            {
                return resultLayers.DisplacementAmplificationFactor;
            }
            return 0.0;
        }
    }

    public override GraphicMode ActiveViewType => BaseGraphics.ActiveViewType;

    /// <summary>
    /// Example: loadLength 10, loadArrowLength 4 and a maximum of 20 give 10/20 = 0.5 &lt; 4, so
    /// num = (int)(2.5 + 0.5) = 3. The result is never below 3.
    /// </summary>
    public override int loadArrowCount(double loadLength, double loadArrowLength)
    {
        int num;
        // More than 100 member and area loads in the visible service case caps the count at 2
        // before the spacing check.
        if (ModelFilter.Filter.VisibleServiceCase != null && ModelFilter.Filter.VisibleServiceCase.MemberLoads.Count() + ModelFilter.Filter.VisibleServiceCase.AreaLoads.Count() > 100)
        {
            num = 2;
        }
        else
        {
            num = BaseVisual3D.maximumLoadArrowCount;
        }
        if (loadLength / (double)num < loadArrowLength)
        {
            num = (int)(loadLength / loadArrowLength + 0.5);
        }
        return Math.Max(3, num);
    }

    public override IBaseFilter Filter
    {
        get
        {
            switch (ObjectType)
            {
                case VisualObjectType.MODEL_OBJECT:
                    return ModelFilter.Filter;
                case VisualObjectType.RESULT_OBJECT:
                    return ResultFilter.Filter;
                case VisualObjectType.DESIGN_OBJECT:
                    return DesignFilter.Filter;
                default:
                    // An unknown object type fails the debug assertion and then falls back to the
                    // model filter.
                    Debugging.AssertCondition(condition: false, "Fitler");
                    return ModelFilter.Filter;
            }
        }
    }

    protected override System.Windows.Media.Brush DrawingBrush
    {
        get
        {
            // The line brush is used only at LINE_VIEW_QUALITY, so the transparent line view gets
            // the normal brush; in material colour mode a null material brush also falls back to
            // the normal brush.
            switch (Filter.ColorMode)
            {
                case ColorMode.Default_Colors:
                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
                    {
                        return Preferences.LineBrush;
                    }
                    return Preferences.NormalBrush;
                case ColorMode.Material_Colors:
                    if (Preferences.MaterialBrush != null)
                    {
                        return Preferences.MaterialBrush;
                    }
                    return Preferences.NormalBrush;
                default:
                    return Preferences.NormalBrush;
            }
        }
    }

    public override void UpdateSnapPoints()
    {
        // Transparent qualities get no snap points at all.
        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
        {
            return;
        }
        List<Point3D> list = new List<Point3D>();
        if (HaveSnapPoints)
        {
            CreateSnapPoints(null, 0.0);
        }
        if (dataObject is CompoundWall)
        {
            list = ((CompoundWall)dataObject).GetShape.CornerPoints.Select((Core.Interfaces.IPoint3D p)=> p.ToMediaPoint3D()).ToList();
            return;
        }
        if (dataObject is Member member)
        {
            // Grade beams and walls snap at both centre-line ends,
            // each with its own filter setting; a setting of 0 or below turns snapping off for
            // that kind.
            if (member.Source == MemberSource.GradeBeam && ModelFilter.Filter.GradeBeamSnapPoints > 0.0)
            {
                list.Add(MemberCenterLineLocation(member, 0));
                list.Add(MemberCenterLineLocation(member, 1));
                CreateSnapPoints(list, ModelFilter.Filter.GradeBeamSnapPoints);
            }
            else if (member.Source == MemberSource.Wall && ModelFilter.Filter.WallSnapPoints > 0.0)
            {
                list.Add(MemberCenterLineLocation(member, 0));
                list.Add(MemberCenterLineLocation(member, 1));
                CreateSnapPoints(list, ModelFilter.Filter.WallSnapPoints);
            }
        }
        else if (dataObject is Area area && ModelFilter.Filter.AreaSnapPoints > 0.0)
        {
            // Every outside-boundary corner of an area becomes a snap point when the area setting
            // is above 0.
            foreach (Core.Interfaces.IPoint3D corner in area.OutsideBoundary.CornerPoints.ToList())
            {
                Point3D pt = new Point3D(corner.X, corner.Y, corner.Z);
                list.Add(pt);
            }
            CreateSnapPoints(list, ModelFilter.Filter.AreaSnapPoints);
        }
    }

    public override bool FilterVisible
    {
        get
        {
            return ObjectType switch
            {
                VisualObjectType.MODEL_OBJECT => ModelFilter.Filter.Visible(dataObject),
                VisualObjectType.RESULT_OBJECT => ResultFilter.Filter.Visible(dataObject),
                VisualObjectType.DESIGN_OBJECT => DesignFilter.Filter.Visible(dataObject),
                _ => true,
            };
        }
    }

    /// <summary>
    /// Walks model groups recursively and replaces a leaf's material only when the model is
    /// unfrozen, its material is null or frozen and differs from myMaterial; plate visuals are
    /// never changed here.
    /// </summary>
    protected override void AssignMaterial(Model3D m3)
    {
        if (m3 is Model3DGroup)
        {
            foreach (Model3D child in (m3 as Model3DGroup).Children)
            {
                AssignMaterial(child);
            }
            return;
        }
        if (m3 is GeometryModel3D)
        {
            GeometryModel3D geometryModel3D = m3 as GeometryModel3D;
            if ((geometryModel3D.Material == null || geometryModel3D.Material.IsFrozen) && !geometryModel3D.IsFrozen && geometryModel3D.Material != myMaterial && !(this is PlateVisual))
            {
                geometryModel3D.Material = myMaterial;
            }
        }
    }

    public override bool DrawLoadsAway => true;

    /// <summary>
    /// Members, plates and areas count as snap-capable.
    /// </summary>
    protected override bool HaveSnapPoints => (dataObject is Member || dataObject is Plate || dataObject is Area) ? true : false;

    public override GraphicQuality ModelDrawingQuality => ModelFilter.Filter.DrawingQuality;

    /// <summary>
    /// Text positions are projected through the main window's graphic controller; the cast throws
    /// if the main window is not a MainWindow.
    /// </summary>
    protected override Point GetTextCanvasPoint(Point3D pt) 
        => ((MainWindow)System.Windows.Application.Current.MainWindow).TabbedWindowFrame.GraphicController.GetTextCanvasPoint(pt);

    /// <summary>
    /// Returns true only when this is a column line visual whose HandleHighlight takes the
    /// material; otherwise, if setMaterial is set, mat is stored as myMaterial.
    /// </summary>
    private bool HandleColumnLineHighlight(DiffuseMaterial mat, bool setMaterial)
    {
        if (!(this is ColumnLineVisual columnLineVisual))
        {
            return false;
        }
        if (!columnLineVisual.HandleHighlight(mat))
        {
            if (setMaterial)
            {
                myMaterial = mat;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Derived classes that show results must override this; the base only fails its assertion.
    /// </summary>
    public virtual void UpdateResult(Result r)
    {
        Debugging.AssertCondition(condition: false, "Derived classes need to implement");
    }

    /// <summary>
    /// In line-view qualities the point is flattened to Z = 0 unless forcePictureView is set; an
    /// end at Z = -1.5 becomes Z = 0 in a line view.
    /// </summary>
    protected Point3D MemberCenterLineLocation(Member m, int zeroBasedNode, bool forcePictureView = false)
    {
        Core.Geometry.Point3D point = m.OffsetCenterLineLocation(zeroBasedNode);
        if (!forcePictureView && (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY))
        {
            point.Z = 0.0;
        }
        return point.ToMediaPoint3D();
    }

    /// <summary>
    /// Uses the default forcePictureView, so in line views the labelled line lies at Z = 0.
    /// </summary>
    protected Core.Geometry.Line3D MemberCenterLine(Member m)
    {
        Func<int, Core.Geometry.Point3D> func = (int i) => MemberCenterLineLocation(m, i).ToIXRARIXPoint3D();
        return new Core.Geometry.Line3D(func(0), func(1));
    }

    /// <summary>
    /// Returns one MemberText holding one or two paragraphs, or an empty list when both buffers are
    /// empty.
    /// </summary>
    protected List<GraphicText> MemberText(Member member, string buf1, string buf2)
    {
        List<GraphicText> list = new List<GraphicText>();
        if (buf1.Length > 0 || buf2.Length > 0)
        {
            IXRARIX.UI.Graphics.MemberText memberText = new IXRARIX.UI.Graphics.MemberText(MemberCenterLine(member));
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY)
            {
                // Line views space text in model units, so a member 12 wide gets a spacing of 15;
                // other qualities use a pixel-based spacing of twice the preference size times the
                // view pixel size.
                memberText.LineSpacing = member.Width * 1.25;
            }
            else
            {
                memberText.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize * 2.0;
            }
            memberText.Vector = member;
            if (buf1.Length > 0 && buf2.Length > 0)
            {
                memberText.Paragraph = new string[2] { buf1, buf2 };
                list.Add(memberText);
            }
            else if (buf1.Length > 0)
            {
                memberText.Paragraph = new string[1] { buf1 };
                list.Add(memberText);
            }
            else if (buf2.Length > 0)
            {
                memberText.Paragraph = new string[1] { buf2 };
                list.Add(memberText);
            }
        }
        return list;
    }
}
