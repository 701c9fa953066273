/*
 * Builds an inspector over the areas selected in the open project, wrapping each one in a UIArea,
 * and sends edits back through VF.Controller. TryConstruct returns null when nothing is selected,
 * so callers must check its result. On commit, whole-area templates take priority. Only when no
 * area has one does each area add at most one of three edits: a center move, a mesh-settings
 * template, or changed reinforcement. Each kind of edit goes to the controller as its own batch.
 * Templates are cleared after every commit, and a read-only total area is added when more than one
 * area is selected.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.UI.Dialogs.Design;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using static IXRARIX.VisualFoundation.Management.VF;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class AreaInspector : BaseInspector<UIArea>
    {
        /// <summary>
        /// Read-only row added only when more than one area is selected; SetTotalArea fills its
        /// value.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mTotalArea;

        /// <summary>
        /// Returns null instead of an empty inspector when no project is open or no area is
        /// selected.
        /// </summary>
        public static AreaInspector TryConstruct() {
            IEnumerable<UIArea> uiAreas = GetUIAreas();
            if (uiAreas.Any())
                return new AreaInspector(uiAreas);
            return null;
        }

        /// <summary>
        /// ToList captures the current selection once, so later changes to the selection do not
        /// alter this list.
        /// </summary>
        private static IEnumerable<UIArea> GetUIAreas() {
            if (VF.Controller.IsProjectOpen)
                return VF.Controller.Project.Areas.Where(d => d.IsSelected).Select(d => new UIArea(d)).ToList();
            return Enumerable.Empty<UIArea>();
        }

        public AreaInspector(IEnumerable<UIArea> uiAreas) : base(uiAreas) {
            // The last argument is the initial value. InspectorItems and
            // RefreshInspectorLevelItems replace it through SetTotalArea before the row is shown.
            mTotalArea = new ReadOnlyPropertyInfo("TotalArea", "Total Area", "Cumulative area of all the selected slabs (does not consider overlaps or holes)", "Foundation Size & Shape", "error");
        }

        protected override IEnumerable<UIArea> GetUIObjects() {
            return GetUIAreas();
        }

        public override void OnObjectsModified() {
            // If any area has a whole-area template, only those pairs are sent, and the center,
            // mesh and reinforcement edits below are skipped for every area.
            ModificationSet<Area> setArea = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (setArea.Count > 0)
                VF.Controller.ModifyAreas(setArea);
            else {
                ModificationSet<Vertex> setVertex = new ModificationSet<Vertex>();
                ModificationSet<Area> setCenter = new ModificationSet<Area>();
                ModificationSet<Area> setReinforcement = new ModificationSet<Area>();
                // The branches are checked in order: center template, then mesh template, then
                // reinforcement, so each area adds to one set at most.
                foreach (var area in mObjects) {
                    if (area.TemplateCenter != null)
                        setVertex.Add(ModificationPair.Create(area.Original.Center, area.TemplateCenter));
                    else if (area.MeshSettings.Template != null) {
                        MeshSettings meshSettings = area.MeshSettings.Template;
                        Area original = area.Original;
                        // A copy of the original with only Mesh replaced, so that ModifyAreas
                        // receives a complete area.
                        Area template = new Area(original);
                        template.Mesh = meshSettings;
                        setCenter.Add(ModificationPair.Create(original, template));
                    } else {
                        SlabReinforcement reinforcementArea = area.SlabReinforcement.ParametersFromSpecified();
                        // Reinforcement is sent only when the parameters derived from the
                        // specified values differ from the stored ones; an unchanged area adds
                        // nothing.
                        if (reinforcementArea != area.Original.SlabReinforcement) {
                            Area reinforcmentTemplate = new Area(area.Original) {
                                SlabReinforcement = reinforcementArea,
                            };
                            setReinforcement.Add(area.Original, reinforcmentTemplate);
                        }
                    }
                }
                // Each non-empty batch goes through its own controller call, and empty batches are
                // skipped.
                if (setVertex.Any())
                    VF.Controller.ModifyVertices(setVertex);
                if (setCenter.Any())
                    VF.Controller.ModifyAreas(setCenter);
                if (setReinforcement.Any())
                    VF.Controller.ModifyReinforcingParameters(setReinforcement);
            }
            // Clearing templates after the controller calls keeps the same edits from being sent
            // again on the next commit.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }

        public override bool HandleChange(Change change) {
            // If any area's specified reinforcement no longer matches its stored reinforcement,
            // the wrappers are rebuilt before the base handles the change.
            if (mObjects.Any(o => o.SlabReinforcement.ParametersFromSpecified() != o.Original.SlabReinforcement))
                ResetObjects();
            return base.HandleChange(change);
        }

        /// <summary>
        /// Returns null for an area without a template, so that area gives no pair.
        /// </summary>
        private ModificationPair<Area> GetPair(UIArea area) {
            if (area != null && area.Template != null)
                return new ModificationPair<Area>(area.Original, area.Template);
            return null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems() {
            List<IXRARIXPropertyInfo> properties = base.InspectorItems();
            if (mObjects.Count > 1) {
                SetTotalArea();
                properties.Add(mTotalArea);
            }
            return properties;
        }

        protected override void RefreshInspectorLevelItems() {
            SetTotalArea();
            base.RefreshInspectorLevelItems();
        }

        private void SetTotalArea() {
            // Sums GrossArea of the stored areas and ignores pending templates. For example, slabs
            // of 10 and 15 give 25, even if they overlap.
            double totalArea = mObjects.Sum(area => area.Original.GrossArea);
            string totalLength = IXRARIX.Core.Units.Unit.show(ETUnit.AREA_SMALL_UNIT, totalArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            mTotalArea.UpdateValue(totalLength);
        }

        public override void ShowDialog(string propertyName) {
            // The rebar dialog opens first, and base.ShowDialog still runs afterwards with the
            // same name.
            if (propertyName == "RebarPatternDialog")
                SlabRebarPatternDialog();
            base.ShowDialog(propertyName);
        }
        private void SlabRebarPatternDialog() {
            // Gathers the rebar sets from every selected area's optimization patterns, flattened
            // according to that area's UseOneLayer. The dialog opens only if at least one set
            // exists.
            IEnumerable<SlabRebarSet> rebarSets = mObjects.Select(a => a.SlabReinforcement).SelectMany(r => r.OptimizationPatterns.Flat(r.UseOneLayer));
            if (rebarSets.Any()) {
                var newRebarSet = AddRemoveRebarPatterns.Show(rebarSets, VF.Controller.Project.Criteria.ConcreteCriteria.ShowQuantityPerUnitWidth);
                // A null result leaves every area unchanged.
                if (newRebarSet == null)
                    return;
                foreach (UIArea area in mObjects)
                    area.SlabReinforcement.SetOptimization(newRebarSet);
                // Commits the new patterns at once, the same way as any other inspector edit.
                OnObjectsModified();
            }
        }
    }
}
