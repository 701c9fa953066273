using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels.Model;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualFoundation.Inspectors
{
    /// <summary>
    /// Inspector for piers.
    /// </summary>
    public class PierInspector : BaseInspector<UIPier>
    {
        /// <summary>
        /// Try to create an inspector based upon <see cref="UIPier"/> that are selected.
        /// </summary>
        /// <returns>The new inspector, null if no piers are selected.</returns>
        public static PierInspector TryConstruct()
        {
            IEnumerable<UIPier> uiMembers = GetUIPiers();
            if (uiMembers.Any())
            {
                return new PierInspector(uiMembers);
            }
            return null;
        }

        /// <summary>
        /// Gets the selected piers from the project in a ui wrapping.
        /// </summary>
        /// <returns>The list of the selected piers. Empty if none.</returns>
        private static IEnumerable<UIPier> GetUIPiers()
        {
            if (VF.Controller.IsProjectOpen)
            {
                // Each call wraps the piers again, so the wrappers reflect the model's current
                // values.
                return VF.Controller.Project.Piers.Where(s => s.IsSelected).Select(s => new UIPier(s)).ToList();
            }
            return Enumerable.Empty<UIPier>();
        }

        /// <summary>
        /// Constructs with passed piers.
        /// </summary>
        /// <param name="uiPiers">Piers to be inspected.</param>
        public PierInspector(IEnumerable<UIPier> uiPiers) : base(uiPiers)
        {
        }

        /// <summary>
        /// Returns the original <see cref="UIPier"/> being inspected.
        /// </summary>
        /// <returns>The original pier objects.</returns>
        protected override IEnumerable<UIPier> GetUIObjects()
        {
            return GetUIPiers();
        }

        /// <summary>
        /// Commit the name and other modifications to the data model.
        /// </summary>
        public override void OnObjectsModified()
        {
            ModificationSet<Pier> modifications = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (modifications.Count > 0)
            {
                // The controller is called only when at least one pier has a template that
                // produced a pair.
                VF.Controller.ModifyPiers(modifications);
            }
            //ResetTemplates on objects being inspected to create fresh modification pairs. Modifications are being applied and the templates are the only thing being modified in this inspector.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Get a pair matching the given object to its template.
        /// </summary>
        /// <param name="pier">The pier being considered.</param>
        /// <returns>Matching pair, or null if there is no template. This is backed by a fresh template in every case because ResetTemplate was called.</returns>
        private ModificationPair<Pier> GetPair(UIPier pier)
        {
            if (pier != null && pier.Template != null)
            {
                return new ModificationPair<Pier>(pier.Original, pier.Template);
            }
            return null;
        }

        /// <summary>
        /// Show the dialog for dialog-controlled properties.
        /// </summary>
        /// <param name="propertyName">Name of the clicked property.</param>
        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "Material")
            {
                // The dialog starts from the first pier's material; a cancel or a non-concrete
                // choice changes no pier.
                Concrete concrete = MaterialDialog.ShowConcrete(mObjects[0].Original.Material) as Concrete;
                if (concrete != null)
                {
                    foreach (UIPier pier in mObjects)
                    {
                        pier.SetMaterial(concrete);
                    }
                    // The chosen material is committed to all selected piers straight away.
                    OnObjectsModified();
                }
            }
            //Fall through to base so that custom logic is retained
            base.ShowDialog(propertyName);
        }

        /// <summary>
        /// Handle a change to refresh the displayed values.
        /// </summary>
        /// <param name="change">Change being sent.</param>
        public override bool HandleChange(Data.Change change)
        {
            // When the base class rejects the change, the refinement check is skipped.
            if (!base.HandleChange(change))
            {
                return false;
            }
            //Values need to be reset if the pier refinement changed
            if (mObjects.Any(o => o.Original.Refinement != o.MeshRefinement.ToImmutable()))
            {
                return ResetObjects();
            }
            return true;
        }
    }
}
