/*
 * Builds an inspector over the selected grade beams, each wrapped with the model filter's visible
 * service case. On commit it sends member templates as one batch. When no beam has a template, it
 * hands the selection to BaseInspector.MemberMove instead. Templates are cleared after either
 * path. When more than one beam is selected, read-only totals of length and weight are computed
 * from the wrapped members.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using static IXRARIX.VisualFoundation.Management.VF;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class GradeBeamInspector : BaseInspector<UIGradeBeam>
    {
        /// <summary>
        /// Both rows appear only for multi-selection, and CalculateTotals fills their values.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mTotalLength, mTotalWeight;

        /// <summary>
        /// Returns null when no project is open or no grade beam is selected.
        /// </summary>
        public static GradeBeamInspector TryConstruct() {
            IEnumerable<UIGradeBeam> uiMembers = GetUIMembers();
            if (uiMembers.Any())
                return new GradeBeamInspector(uiMembers);
            return null;
        }

        private static IEnumerable<UIGradeBeam> GetUIMembers() {
            if (VF.Controller.IsProjectOpen)
                return VF.Controller.Project.GradeBeams.Where(d => d.IsSelected).Select(d => new UIGradeBeam(d, ModelFilter.Filter.VisibleServiceCase, false)).ToList();
            return Enumerable.Empty<UIGradeBeam>();
        }

        public GradeBeamInspector(IEnumerable<UIGradeBeam> uiMembers) : base(uiMembers) {
            mTotalLength = new ReadOnlyPropertyInfo("TotalLength", "Total Length", "Cumulative length of all the selected members", "Information", "error");
            mTotalWeight = new ReadOnlyPropertyInfo("TotalWeight", "Total Weight", "Cumulative weight of all the selected members", "Information", "error");
        }

        protected override IEnumerable<UIGradeBeam> GetUIObjects() {
            return GetUIMembers();
        }

        public override void OnObjectsModified() {
            ModificationSet<Member> set = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            // Template pairs take priority; the move path runs only when no beam yields a pair.
            if (set.Count > 0)
                VF.Controller.ModifyGradeBeams(set);
            else
                BaseInspector.MemberMove(mObjects);
            // Clearing templates keeps this commit's edits from being sent again on the next
            // commit.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Returns null for a beam without a template, so that beam gives no pair.
        /// </summary>
        private ModificationPair<Member> GetPair(UIGradeBeam member) {
            if (member != null && member.Template != null)
                return new ModificationPair<Member>(member.WrappedMember, member.Template);
            return null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems() {
            List<IXRARIXPropertyInfo> properties = base.InspectorItems();
            if (mObjects.Count > 1) {
                CalculateTotals();
                properties.Add(mTotalLength);
                properties.Add(mTotalWeight);
            }
            return properties;
        }

        protected override void RefreshInspectorLevelItems() {
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }

        /// <summary>
        /// Totals come from the wrapped members, not from templates. For example, beams of length 3
        /// and 5 give a total length of 8.
        /// </summary>
        private void CalculateTotals() {
            double length = 0, weight = 0;
            foreach (UIGradeBeam member in mObjects) {
                length += member.WrappedMember.Length;
                // Each beam's weight is evaluated with the project model's concrete Gamma.
                weight += member.WrappedMember.Weight(VF.Controller.Project.Model.Concrete.Gamma);
            }
            string totalLength = IXRARIX.Core.Units.Unit.show(ETUnit.LENGTH_LARGE_UNIT, length, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            mTotalLength.UpdateValue(totalLength);
            string totalWeight = IXRARIX.Core.Units.Unit.show(ETUnit.FORCE_UNIT, weight, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            mTotalWeight.UpdateValue(totalWeight);
        }
    }
}
