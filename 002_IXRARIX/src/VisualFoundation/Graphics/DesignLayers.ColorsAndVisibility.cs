/*
 * Drives the design-view coloring of a foundation model. Two legend bars are configured from the
 * current design filter and the project results: a vertical bar for plate reinforcing steel, and a
 * unity-check bar for everything else. Their colors are then pushed onto the plate, pile, pier,
 * punching and grade-beam visuals held in five child layers. Filter property changes arrive
 * through visiblePropertyChanged, which picks between a full Reset, a legend visibility refresh or
 * recomputing the plate scale. Reset fixes the working order: clear visuals and cached steps,
 * update each design object's visual, set the plate bar's range and steps, then recolor; slider
 * events on either bar rerun only the coloring step.
 */
namespace IXRARIX.VisualFoundation.Graphics
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using System.Windows;
    using System.ComponentModel;

    using IXRARIX.UI.Graphics;
    using IXRARIX.VisualFoundation.Data.Design;
    using IXRARIX.VisualFoundation.Data.Reporting;
    using IXRARIX.VisualFoundation.Management;
    using IXRARIX.Core.Engineering.Results;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.UI.Controls;
    using IXRARIX.Design.Plates.Concrete;

    public partial class DesignLayers : GraphicObjectLayer
    {
        private readonly GroupDesignLayer mGradeBeamLayer;

        private readonly MeshDesignLayer mPlateLayer;

        private readonly PileDesignLayer mPileLayer;

        private readonly PierDesignLayer mPierLayer;

        private readonly PunchingDesignLayer mPunchingLayer;

        /// <summary>
        /// Shared unity-value color scale; plates receive it for their textures, and every pile,
        /// pier, punching and grade-beam visual is painted from it with one solid color.
        /// </summary>
        private DesignContourBar mUnityCheckColorBar;
        /// <summary>
        /// Plate steel scale, either a range between a minimum and maximum or split into discrete
        /// bands given through SetColorBandSteps.
        /// </summary>
        public VerticalColorContourBar mPlateVerticalColorBar;
        private LinearGradientBrushChangedEventHandler mPlateVerticalColorBarBrushHandler;
        /// <summary>
        /// Cached step values for DesignBarSteps; null means they must be rebuilt, and Reset sets
        /// it back to null.
        /// </summary>
        private IEnumerable<double>? mPlateVerticalBarSteps;

        /// <summary>
        /// Hidden rather than collapsed, so each bar keeps its layout space while not shown.
        /// </summary>
        private void UpdateColorBarVisiblity()
        {
            if (NeedsVerticalContourBar)
                mPlateVerticalColorBar.Visibility = Visibility.Visible;
            else
                mPlateVerticalColorBar.Visibility = Visibility.Hidden;

            if (NeedsUnityContourBar)
                mUnityCheckColorBar.Visibility = Visibility.Visible;
            else
                mUnityCheckColorBar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// True only for the two reinforcing-steel result types, and only when the unity legend and
        /// plates are shown and the project's design has been run.
        /// </summary>
        public bool NeedsVerticalContourBar
        {
            get
            {
                if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelSuggested || DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired)
                    if (DesignFilter.Filter.ShowUnityLegend && DesignFilter.Filter.ShowPlates && VF.Controller.Project.IsDesignDone)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// True when the unity legend is on and something colored by the unity scale is shown:
        /// plates with a bearing-unity or shear-factor result, or any of piles, piers, grade beams
        /// or punching boundaries. Plates alone with a steel result give false.
        /// </summary>
        public bool NeedsUnityContourBar
        {
            get
            {
                if (((DesignFilter.Filter.PlateResultType == DesignViewResult.BearingUnity || DesignFilter.Filter.PlateResultType == DesignViewResult.ShearFactor)
                    && DesignFilter.Filter.ShowPlates) || (DesignFilter.Filter.ShowPiles || DesignFilter.Filter.ShowPiers
                    || DesignFilter.Filter.ShowGradeBeams || DesignFilter.Filter.ShowPunchingBoundaries))
                    if (DesignFilter.Filter.ShowUnityLegend)
                        return true;

                return false;
            }
        }

        public void Reset()
        {
            RemoveAllVisuals();

            // reset saved steps for plate result
            mPlateVerticalBarSteps = null;
            // Zero bands is the same call the steel-required branch makes when user bands are off;
            // the steel branches of UpdatePlateResultColors may assign new steps afterwards.
            mPlateVerticalColorBar.SetColorBandSteps(0);
            UpdateColorBarVisiblity();
            PlateDesignVisual.ResetBoundaryInformation();

            // Each design object that has a visual refreshes it before colors are computed;
            // objects without a visual are skipped.
            foreach (DesignMember dm in VF.Controller.Project.Design.DesignMembers.Where(dm => dm.Visual != null))
                dm.Visual.Update();

            foreach (DesignPlate dp in VF.Controller.Project.Design.DesignPlates.Where(dp => dp.Visual != null))
                dp.Visual.Update();

            foreach (DesignPile dp in VF.Controller.Project.Design.DesignPiles.Where(dp => dp.Visual != null))
                dp.Visual.Update();

            foreach (DesignPier dp in VF.Controller.Project.Design.DesignPiers.Where(dp => dp.Visual != null))
                dp.Visual.Update();

            foreach (DesignPunchingGroup dp in VF.Controller.Project.Design.DesignPunchingGroups.Where(dp => dp.Visual != null))
                dp.Visual.Update();

            // Order matters: the plate bar's range and steps are set first, then
            // UpdateVisualColors maps values to colors through both bars.
            UpdatePlateResultColors();
            UpdateVisualColors();
        }

        /// <summary>
        /// Iterates a ToList copy, so a child that changes mAllChildLayers during its update does
        /// not break the enumeration.
        /// </summary>
        public void UpdateLayerVisibilty()
        {
            // go through all children, and ask them to update themselves
            foreach (GraphicObjectLayer l in mAllChildLayers.ToList())
                l.UpdateFilterVisiblity(DesignFilter.Filter);
        }

        /// <summary>
        /// Does nothing when the project has no design plates. For the two steel result types it
        /// sets the plate bar's range, legend and steps and returns; for any other type it only
        /// renames the unity bar.
        /// </summary>
        private void UpdatePlateResultColors()
        {
            if (VF.Controller.Project.Design.DesignPlates.Count() < 1) return;

            if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelRequired || DesignFilter.Filter.PlateResultType == DesignViewResult.SteelSuggested)
            {
                string legend = "";
                ResultRange? results = null;
                bool isTop = DesignFilter.Filter.PlateReinforcingLayer == DesignFilter.ETReinforcingLayer.Top;
                bool isX = DesignFilter.Filter.PlateReinforcingDirection == DesignFilter.ETReinforcingDirection.X;

                string unitText = $"/{VF.Controller.Project.Criteria.ConcreteCriteria.UnitWidthText}";
                if (DesignFilter.Filter.PlateResultType == DesignViewResult.SteelSuggested)
                {
                    // Range of suggested bar areas per inch over plates whose check has a set for
                    // the chosen face and direction; both stay 0 when no plate has one.
                    double wMax = 0, wMin = 0;
                    if (VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(isTop, isX) != null).Any())
                    {
                        wMax = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(isTop, isX) != null).Max(c => c.MomentSteel(isTop, isX)?.AreaPerInch ?? 10);
                        wMin = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(isTop, isX) != null).Min(c => c.MomentSteel(isTop, isX)?.AreaPerInch ?? 0);
                    }
                    legend = "Suggested Bars";
                    // With two layers the legend names face and direction, e.g. "Suggested Bars"
                    // then "Top-X" on a second line; with one layer only the direction.
                    if (VF.Controller.Project.UseOneLayer == false)
                    {
                        legend += "\n" + (isTop ? "Top" : "Bottom");
                        legend += isX ? "-X" : "-Y";
                    }
                    else
                        legend += "\n" + (isX ? "X Direction" : "Y Direction");

                    // ResultRange takes the maximum first, then the minimum, both converted to the
                    // project's unit width.
                    results = new ResultRange(VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(wMax), VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(wMin), ETUnit.AREA_SMALL_UNIT, legend);
                    // Distinct sets sorted by descending area, so the largest bar is the first
                    // step; each step label is the set's text plus its converted area per unit
                    // width. Example: sets of 0.4 and 0.2 give two steps in that order.
                    var sets = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(isTop, isX) != null).Select(st => st.MomentSteel(isTop, isX)!).Distinct().OrderBy(b => -b.AreaPerInch);
                    var steps = new List<System.Tuple<string, double>>();
                    foreach (SlabRebarSet set in sets)
                    {
                        double dWidth = VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(set.AreaPerInch);
                        var t = $"{set.Text(false)}"
                        + "\n(" + Unit.show(ETUnit.AREA_SMALL_UNIT, dWidth, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)
                        + $"/{VF.Controller.Project.Criteria.ConcreteCriteria.UnitWidthText})";
                        steps.Add(new (t, dWidth));
                    }
                    // True when at least one checked plate has no suggested set for this face and
                    // direction.
                    bool pResults = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(isTop, isX) == null).Any();
                    // wMax is overwritten with the converted maximum, unless the no-result case
                    // below replaces it.
                    wMax = results.Max;
                    if (pResults)
                    {
                        // A "Nothing Available" band goes ahead of the bar steps, the upper bound
                        // becomes 10, and the last color passed to the bar is gray instead of red.
                        // Sets of 0.4 and 0.2 plus one plate without a set give three bands, the
                        // no-result band first.
                        steps.Insert(0, new ("Nothing\nAvailable", 120));
                        wMax = 10;
                    }
                    mPlateVerticalColorBar.SetColorBandSteps(steps);
                    Color lastColor = Colors.Red;
                    if (pResults)
                        lastColor = Colors.Gray;
                    SetPlateResultBounds(results.Min, wMax, legend, results.Unit, lastColor);
                }
                else // Steel required
                {
                    // Each check's AsRequired yields tuples whose second item is the required
                    // steel; the range spans those values across all plates and falls back to 0 at
                    // both ends when there are none. Values 0.1 and 0.4 give a range from the
                    // conversion of 0.1 up to that of 0.4.
                    var values = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null).SelectMany(c => c.AsRequired(isTop, isX));

                    var wMax = values.Select(c => c.Item2).DefaultIfEmpty(0).Max();
                    var wMin = values.Select(c => c.Item2).DefaultIfEmpty(0).Min();
                    legend = "Steel Required" + unitText;
                    results = new ResultRange(VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(wMax), VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(wMin), ETUnit.AREA_SMALL_UNIT, legend);
                    // User-defined bands from the filter when enabled, otherwise zero steps.
                    if (DesignFilter.Filter.UseSlabResultColorBands)
                        mPlateVerticalColorBar.SetColorBandSteps(DesignFilter.Filter.SlabResultColorBands);
                    else
                        mPlateVerticalColorBar.SetColorBandSteps(0);
                    SetPlateResultBounds(results.Min, results.Max, legend, results.Unit, Colors.Red);
                }
                return;
            }
            mUnityCheckColorBar.SetName("Design Unity Value");
        }

        /// <summary>
        /// Clears the result brush of every matching design visual on the grade-beam, plate, pile
        /// and pier layers by passing null, and removes the punching visuals altogether; children
        /// of other types are left untouched.
        /// </summary>
        public void DeleteUnityChecks()
        {
            foreach (var m3D in mGradeBeamLayer.Children)
            {
                if (m3D is MemberDesignVisual)
                    ((MemberDesignVisual)m3D).ReplaceNormalBrush(null);
            }

            foreach (var m3D in mPlateLayer.Children)
            {
                if (m3D is PlateDesignVisual)
                    ((PlateDesignVisual)m3D).ReplaceNormalBrush(null);
            }

            foreach (var m3D in mPileLayer.Children)
            {
                if (m3D is PileDesignVisual)
                    ((PileDesignVisual)m3D).ReplaceNormalBrush(null);
            }

            foreach (var m3D in mPierLayer.Children)
            {
                if (m3D is PierDesignVisual)
                    ((PierDesignVisual)m3D).ReplaceNormalBrush(null);
            }

            mPunchingLayer.RemoveAllVisuals();
        }
        /// <summary>
        /// Handler for the plate bar's brush change; only plate textures use that bar, so only
        /// plates are retextured.
        /// </summary>
        public void PlateRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
        {
            foreach (Visual3D v3d in mPlateLayer.Children)
                ((PlateDesignVisual)v3d).SetTexture(mUnityCheckColorBar, mPlateVerticalColorBar);
        }


        /// <summary>
        /// Returns null unless the active graphics view is the design view; otherwise the new
        /// visual is created against the grade-beam layer. The four methods below follow the same
        /// rule for their own layers.
        /// </summary>
        private MemberDesignVisual MakeDesignMemberVisual(DesignMember dm)
        {
            MemberDesignVisual? mdv = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                mdv = new MemberDesignVisual(dm, BaseVisual3D.VisualObjectType.DESIGN_OBJECT, mGradeBeamLayer);

            return mdv;
        }

        private PlateDesignVisual MakeDesignPlateVisual(DesignPlate dp)
        {
            PlateDesignVisual? mdv = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                mdv = new PlateDesignVisual(dp, BaseVisual3D.VisualObjectType.DESIGN_OBJECT, mPlateLayer);

            return mdv;
        }

        private PileDesignVisual MakeDesignPileVisual(DesignPile dp)
        {
            PileDesignVisual? mdv = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                mdv = new PileDesignVisual(dp, mPileLayer);

            return mdv;
        }

        private PierDesignVisual MakeDesignPierVisual(DesignPier dp)
        {
            PierDesignVisual? mdv = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                mdv = new PierDesignVisual(dp, mPierLayer);

            return mdv;
        }

        private PunchingShearDesignVisual MakeDesignPunchingShearVisual(DesignPunchingGroup dp)
        {
            PunchingShearDesignVisual? mdv = null;
            if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                mdv = new PunchingShearDesignVisual(dp, mPunchingLayer);

            return mdv;
        }

        /// <summary>
        /// A change to the unity scale can affect every layer, so all visuals are recolored.
        /// </summary>
        private void UnityRangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
        {
            UpdateVisualColors();
        }

        /// <summary>
        /// Plates receive both bars and build their own texture. Piles, piers, punching groups and
        /// grade beams each map the first of their texture values through the unity bar to one
        /// solid brush.
        /// </summary>
        private void UpdateVisualColors()
        {
            foreach (Visual3D v3d in mPlateLayer.Children)
                ((PlateDesignVisual)v3d).SetTexture(mUnityCheckColorBar, mPlateVerticalColorBar);

            foreach (PileDesignVisual v3d in mPileLayer.Children)
            {
                var clrpts = v3d.PileTextureValues();
                v3d.ReplaceNormalBrush(new SolidColorBrush(mUnityCheckColorBar.GetColor(clrpts[0])));
            }

            foreach (PierDesignVisual v3d in mPierLayer.Children)
            {
                var clrpts = v3d.PierTextureValues();
                v3d.ReplaceNormalBrush(new SolidColorBrush(mUnityCheckColorBar.GetColor(clrpts[0])));
            }

            foreach (PunchingShearDesignVisual v3d in mPunchingLayer.Children)
            {
                var clrpts = v3d.PunchingTextureValues();
                v3d.ReplaceNormalBrush(new SolidColorBrush(mUnityCheckColorBar.GetColor(clrpts[0])));
            }

            foreach (MemberDesignVisual v3d in mGradeBeamLayer.Children)
            {
                var clrpts = v3d.MemberTextureValues();
                v3d.ReplaceNormalBrush(new SolidColorBrush(mUnityCheckColorBar.GetColor(clrpts[0])));
            }
        }

        /// <summary>
        /// Passes the data to the bar when the upper bound is not below the lower; otherwise the
        /// bar is hidden. In the suggested-steel case with no-result plates, the upper bound passed
        /// in is 10.
        /// </summary>
        private void SetPlateResultBounds(double _wMin, double _wMax, string? _resultName, ETUnit _units, Color lastColor)
        {
            if (_wMax - _wMin >= 0.0)
            {
                mPlateVerticalColorBar.SetData(_wMin, _wMax, _resultName, _units, lastColor);
            }
            else
                mPlateVerticalColorBar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Geometry or result-choice properties trigger a full Reset; show and legend flags only
        /// refresh bar visibility; band settings recompute the plate scale. ShowPlates matches both
        /// the visibility and the plate-scale groups, so it runs both.
        /// </summary>
        protected override void visiblePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlateResultType" || e.PropertyName == "PlateReinforcingDirection" || e.PropertyName == "PlateReinforcingLayer"
                || e.PropertyName == "PlatePatternBoundary" || e.PropertyName == "ShrinkPlates" || e.PropertyName == "DrawingQuality"
                || e.PropertyName == "GBUnityDisplay")
            {
                Reset();
            }

            if (e.PropertyName == "ShowUnityLegend" || e.PropertyName == "ShowPiles" || e.PropertyName == "ShowPiers" || e.PropertyName == "ShowPunchingBoundaries"
                || e.PropertyName == "ShowPlates" || e.PropertyName == "ShowGradeBeams")
            {
                UpdateColorBarVisiblity();
            }


            if (e.PropertyName == "UseSlabResultColorBands" || e.PropertyName == "SlabResultColorBands" || e.PropertyName == "ShowPlates")
            {
                UpdatePlateResultColors();
            }
        }

        /// <summary>
        /// Returns the bar's discrete steps when they are not null. Otherwise builds the converted
        /// areas of the distinct suggested sets in descending order, using the face and direction
        /// flags held statically by PlateDesignVisual. It adds 120 at the front when some checked
        /// plate has no set, and caches the list until Reset clears it. An empty cached list is
        /// rebuilt on every read.
        /// </summary>
        public IEnumerable<double> DesignBarSteps
        {
            get
            {
                if (mPlateVerticalColorBar.DiscreteSteps != null)
                    return mPlateVerticalColorBar.DiscreteSteps;
                if ((mPlateVerticalBarSteps == null) || mPlateVerticalBarSteps.Count() < 1)
                {
                    bool IsPositiveMoment = PlateDesignVisual.IsPositiveMoment;
                    bool IsXReinforcing = PlateDesignVisual.IsXReinforcing;

                    var sets = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(IsPositiveMoment, IsXReinforcing) != null).Select(st => st.MomentSteel(IsPositiveMoment, IsXReinforcing)!).Distinct().OrderBy(b => -b.AreaPerInch);
                    var steps = new List<double>();
                    foreach (SlabRebarSet set in sets)
                    {
                        double dWidth = VF.Controller.Project.Criteria.ConcreteCriteria.QuantityPerUnitWidth(set.AreaPerInch);
                        steps.Add(dWidth);
                    }
                    bool pResults = VF.Controller.Project.Design.DesignPlates.Select(dp => dp.Check).Where(ck => ck != null && ck.MomentSteel(IsPositiveMoment, IsXReinforcing) == null).Any();
                    if (pResults)
                        steps.Insert(0, 120);
                    mPlateVerticalBarSteps = steps;
                }
                return mPlateVerticalBarSteps;
            }
        }
    }
}
