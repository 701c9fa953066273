/*
 * Shows the open project's Criteria through a single UIProjectSettings wrapper. HandleChange
 * rebuilds the wrapper whenever the project's Criteria object is a different instance, and
 * otherwise refreshes all properties or just MeshedPlates depending on the change. ShowDialog
 * handles the Material, ProjectNotes and Options properties, each opening its own dialog and
 * applying the result through the controller or the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRARIX.Core.Mesher;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class SettingsInspector : BaseInspector<UIProjectSettings>
    {
        /// <summary>
        /// Returns null when no project is open.
        /// </summary>
        public static SettingsInspector TryConstruct()
        {
            if (VF.Controller.IsProjectOpen)
            {
                return new SettingsInspector(new UIProjectSettings(VF.Controller.Project.Criteria));
            }
            return null;
        }
       
        public SettingsInspector(UIProjectSettings settings) : base(settings)
        {
        }
        
        protected override IEnumerable<UIProjectSettings> GetUIObjects()
        {
            if (VF.Controller.IsProjectOpen)
            {
                UIProjectSettings Settings = new UIProjectSettings(VF.Controller.Project.Criteria);
                return new UIProjectSettings[] { Settings };
            }
            return Enumerable.Empty<UIProjectSettings>();
        }

        public override bool HandleChange(Change change)
        {
            // Compared by reference: ModifyCriteria receives a new Criteria copy, so after such a
            // change the wrapper still points at the old object and must be rebuilt.
            if (mObjects[0].WrappedCriteria != VF.Controller.Project.Criteria)
            {
                return ResetObjects();
            }
            // A change that finished meshing or deleted the mesh refreshes only the MeshedPlates
            // property.
            if (change.Type == ChangeType.MeshingDone || change.DeleteMesh)
            {
                this.Refresh("MeshedPlates");
            }
            // Both checks can apply to one change, so a partial refresh may be followed by a full
            // one.
            if (change.Type == ChangeType.Data || change.Type == ChangeType.Units || change.Type == ChangeType.Criteria)
            {
                this.Refresh();
            }
            return true;
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "Material")
            {
                // The result is null when the dialog returns nothing or a non-Concrete material,
                // and then the material is left unchanged.
                Concrete concrete = MaterialDialog.ShowConcrete(VF.Controller.Project.Model.Concrete) as Concrete;
                if (concrete != null)
                {
                    VF.Controller.ChangeMaterial(concrete);
                }
            }
            else if (propertyName == "ProjectNotes")
            {
                ModifyInspector inspector = (System.Windows.Application.Current.MainWindow as MainWindow).ProjectManager.mModifyControl;
                // The variable is declared before assignment so the callback closure can read the
                // popup's Text; the null check covers the callback running while it is still
                // unassigned.
                MultilinePopup popup = null;
                popup = new MultilinePopup(inspector, new System.Windows.Size(200, 40), VF.Controller.Project.Criteria.ProjectNotes, (send, args) =>
                { 
                    if (popup != null)
                    {
                        // After the notes are set on the first non-null wrapper, ResetObjects
                        // builds a fresh wrapper from the current criteria.
                        UIProjectSettings settings = mObjects.FirstOrDefault(ui => ui != null);
                        if (settings != null)
                        {
                            settings.ProjectNotes = popup.Text;
                            ResetObjects();
                        }
                    }
                });
            }
            else if (propertyName == "Options")
            {
                Criteria old = VF.Controller.Project.Criteria;
                MesherOptions options = AdvancedMesherOptionsDialog.SetMesherOptions(old.MesherOptions);
                if (options != null)
                {
                    // The old criteria is copied and only MesherOptions is replaced, so
                    // ModifyCriteria gets both versions; a null result from the dialog changes
                    // nothing.
                    Criteria criteria = new Criteria(old);
                    criteria.MesherOptions = options;
                    VF.Controller.ModifyCriteria(old, criteria);
                }
            }
        }
    }
}
