/*
 * Shows read-only results for the member results selected in the visible result case. The selected
 * results are merged into one UIMemberResult built from displacement and force summaries. Any
 * change rebuilds the inspected objects from the current selection.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;
using static IXRARIX.VisualFoundation.Management.VF;
using IXRARIX.VisualFoundation.Management.ViewModels;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class MemberResultInspector : BaseInspector<UIMemberResult>
    {
        public static MemberResultInspector TryConstruct() {
            IEnumerable<UIMemberResult> uiMemberResults = GetUIMemberResults();
            if (uiMemberResults.Any())
                return new MemberResultInspector(uiMemberResults);
            return null;
        }

        private static IEnumerable<UIMemberResult> GetUIMemberResults() {
            var resultCase = ResultFilter.Filter.VisibleResultCase;
            // Needs both an open project and a visible result case; otherwise there is nothing to
            // inspect and TryConstruct returns null.
            if (VF.Controller.IsProjectOpen && resultCase != null)
                return resultCase.MemberResults.Where(d => d.IsSelected).Select(d => new UIMemberResult(d)).ToList();
            return Enumerable.Empty<UIMemberResult>();
        }

        public MemberResultInspector(UIMemberResult uiMemberResult) : base(uiMemberResult) {
        }

        public MemberResultInspector(IEnumerable<UIMemberResult> uiMemberResults) : base(uiMemberResults) {
        }

        protected override IEnumerable<UIMemberResult> GetUIObjects() {
            return GetUIMemberResults();
        }

        public override bool HandleChange(Change changeInfo) {
            // Rebuilds the wrappers from the current selection for any change and returns
            // ResetObjects' result.
            return ResetObjects();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems() {
            var items = new List<IXRARIXPropertyInfo>();
            if (mObjects.Count > 0) {
                // The merged result is named "envelope" when more than one member is selected.
                string name = mObjects.Count == 1 ? mObjects[0].MemberName : "envelope";
                // Both summaries are built from the results of all selected members together.
                MemberDisplacementSummary displacementSummary = new MemberDisplacementSummary(mObjects.Select(o => o.Displacement.DisplacementResults));
                MemberForceSummary forces = new MemberForceSummary(mObjects.Select(o => o.Force.Results));
                foreach (UIMemberResult results in mObjects)
                    results.CategoriesInvalid = OnCategoriesInvalid;
                UIMemberResult uiMember = new UIMemberResult(displacementSummary, forces, name);
                foreach (var item in uiMember.BrowsableProperties()) {
                    // The MemberName row is kept only for a single selection; for several members
                    // the Members row below replaces it.
                    if (item.ID != "MemberName" || mObjects.Count == 1)
                        items.Add(item);
                }
                if (mObjects.Count > 1) {
                    string membersList = "";
                    // Joins names with ", " and adds no trailing separator. For example, three
                    // members give "B1, B2, B3".
                    for (int i = 0; i < mObjects.Count; i++) {
                        membersList += mObjects[i].MemberName;
                        if (i < mObjects.Count - 1)
                            membersList += ", ";
                    }
                    ReadOnlyPropertyInfo member = new ReadOnlyPropertyInfo("Members", "Members", "The currently selected results", "Selected", membersList);
                    // Inserted at index 0 so the member list appears above the result rows.
                    items.Insert(0, member);
                }
            }
            return items;
        }
    }
}
