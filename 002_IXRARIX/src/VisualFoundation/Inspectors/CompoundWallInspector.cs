using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.VisualFoundation.Management.ViewModels.Model;

namespace IXRARIX.VisualFoundation.Inspectors
{
    /// <summary>
    /// Inspector for compound walls in Visual Design.
    /// </summary>
    public class CompoundWallInspector : BaseInspector<UICompoundWall>
    {
        /// <summary>
        /// Property stating the total length of all the selected compound walls being inspected.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mTotalLength;

        /// <summary>
        /// Property stating the total weight of all the selected compound walls being inspected.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mTotalWeight;

        /// <summary>
        /// Try to create an inspector based upon <see cref="UICompoundWall"/>(s) that are selected.
        /// </summary>
        /// <returns>The new inspector, or null if no compound walls are selected.</returns>
        public static CompoundWallInspector TryConstruct()
        {
            // Only the current project's selected walls are wrapped, so a closed project or an
            // empty selection yields no inspector.
            IEnumerable<UICompoundWall> uiMembers = GetUIMembers();
            if (uiMembers.Any())
            {
                return new CompoundWallInspector(uiMembers);
            }
            return null;
        }

        /// <summary>
        /// Gets the selected compound wall(s) from the project in a ui wrapping.
        /// </summary>
        /// <returns>
        /// The list of the selected compound walls. Empty if none.
        /// </returns>
        private static IEnumerable<UICompoundWall> GetUIMembers()
        {
            // Without an open project there is no wall list to read, so an empty sequence is
            // returned instead.
            if (VF.Controller.IsProjectOpen)
            {
                // ToList materialises the wrappers once, so Any in TryConstruct and the base
                // constructor see the same objects rather than re-running the query and building
                // new wrappers.
                return VF.Controller.Project.CompoundWalls.Where(d => d.IsSelected).Select(d => new UICompoundWall(d, ModelFilter.Filter.VisibleServiceCase, false)).ToList();
            }
            return Enumerable.Empty<UICompoundWall>();
        }

        /// <summary>
        /// Constructs a new <see cref="CompoundWallInspector"/>.
        /// </summary>
        /// <param name="uiMembers">The <see cref="UICompoundWall"/>(s) to inspect.</param>
        public CompoundWallInspector(IEnumerable<UICompoundWall> uiMembers) : base(uiMembers)
        {
            // The "error" value stays on screen until CalculateTotals runs, which happens only
            // when more than one wall is inspected.
            mTotalLength = new ReadOnlyPropertyInfo("TotalLength", "Total Length", "Cumulative length of all the selected walls", "Information", "error");
            mTotalWeight = new ReadOnlyPropertyInfo("TotalWeight", "Total Weight", "Cumulative weight of all the selected walls", "Information", "error");
        }

        /// <summary>
        /// Returns the original <see cref="UICompoundWall"/>(s) being inspected.
        /// </summary>
        /// <returns>The original compound wall objects.</returns>
        protected override IEnumerable<UICompoundWall> GetUIObjects()
        {
            // Re-reading the selection builds fresh wrappers from the live model, so a reset picks
            // up walls selected or deselected since construction.
            return GetUIMembers();
        }

        /// <summary>
        /// Commit the name and other modifications to the data model.
        /// </summary>
        public override void OnObjectsModified()
        {
            // Only walls whose wrapper holds a template become pairs, because GetPair returns null
            // for the rest.
            ModificationSet<CompoundWall> modifications = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (modifications.Count > 0)
            {
                // The controller is called only when something changed, so a commit with no edits
                // sends no modification.
                VF.Controller.ModifyCompoundWalls(modifications);
            }
            //ResetTemplates on objects being inspected to create fresh modification pairs. Modifications are being applied and the templates are the only thing being modified in this inspector.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Get a pair matching the given object to its template.
        /// </summary>
        /// <param name="member">The member being considered.</param>
        /// <returns>Matching pair, or null if there is no template. This is backed by a fresh template in every case because ResetTemplate was called.</returns>
        private ModificationPair<CompoundWall> GetPair(UICompoundWall member)
        {
            if (member != null && member.Template != null)
            {
                return new ModificationPair<CompoundWall>(member.WrappedMember, member.Template);
            }
            return null;
        }

        /// <summary>
        /// Gets the list of <see cref="IXRARIXPropertyInfo"/>(s) that should be shown in the UI-side inspector.
        /// </summary>
        /// <returns>The list of inspector items, or an empty list if no inspector items are available.</returns>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> items = base.InspectorItems();
            //Show and update cumulative properties when multiple members are being inspected
            if (mObjects.Count > 1)
            {
                CalculateTotals();
                items.Add(mTotalLength);
                items.Add(mTotalWeight);
            }
            return items;
        }

        /// <summary>
        /// Refreshes inspector items that are not tied to any <see cref="UICompoundWall"/> members being inspected.
        /// </summary>
        protected override void RefreshInspectorLevelItems()
        {
            CalculateTotals();
            base.RefreshInspectorLevelItems();
        }

        /// <summary>
        /// Updates the values of the total properties that exist at the inspector level.
        /// </summary>
        private void CalculateTotals()
        {
            double length = 0;
            double weight = 0;
            foreach (var member in mObjects)
            {
                // The shape perimeter is counted as wall length, e.g. two walls of 12 and 8 give a
                // total of 20 in model units.
                length += member.WrappedMember.GetShape.Perimeter;
                // Each wall is weighed with the project's concrete unit weight, not the wall's own
                // material.
                weight += member.WrappedMember.Weight(VF.Controller.Project.Model.Concrete.Gamma);
            }

            // The sums are formatted in the large length and force display units, with the unit
            // shown beside the value.
            string displayLen = Core.Units.Unit.show(
                                             ETUnit.LENGTH_LARGE_UNIT,
                                             length,
                                             ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            mTotalLength.UpdateValue(displayLen);

            string displayForce = Core.Units.Unit.show(
                                               ETUnit.FORCE_UNIT,
                                               weight,
                                               ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            mTotalWeight.UpdateValue(displayForce);
        }

        /// <summary>
        /// Show the dialog for dialog-controlled properties.
        /// </summary>
        /// <param name="propertyName">Name of the clicked property.</param>
        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "Material")
            {
                // The dialog opens on the first wall's material, and the choice is applied to
                // every selected wall.
                Concrete concrete = MaterialDialog.ShowConcrete(mObjects[0].WrappedMember.WallMaterial) as Concrete;
                // A null result, from a cancelled dialog or a non-concrete material, leaves all
                // walls unchanged and commits nothing.
                if (concrete != null)
                {
                    foreach (UICompoundWall mem in mObjects)
                    {
                        mem.SetMaterial(concrete);
                    }

                    // The new material is committed at once rather than waiting for another edit.
                    OnObjectsModified();
                }
            }

            //Fall through to base so that custom logic is retained
            base.ShowDialog(propertyName);
        }
    }
}
