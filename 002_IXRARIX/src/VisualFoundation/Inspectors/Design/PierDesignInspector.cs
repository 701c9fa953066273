/*
 * Inspects the design piers selected in the open project through UIDesignPier wrappers. Edits
 * become original/template pairs that the controller commits, and then the templates are cleared.
 * The reinforcement property opens a dialog seeded from the first pier, and the dialog's result
 * goes to every selected pier. A change notification resets the objects when any pier's
 * reinforcement differs from the one its UI parameters hold.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.UI.Dialogs;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualFoundation.Inspectors.Design
{
    public class PierDesignInspector : BaseInspector<UIDesignPier>
    {
        #region Constructors

        public static PierDesignInspector TryConstruct()
        {
            // Yields null when no design pier is selected.
            return GetUI().Map(piers => piers.Any() ? new PierDesignInspector(piers) : null);
        }

        private static IEnumerable<UIDesignPier> GetUI()
        {
            // ToList takes one snapshot of the selection, so the Any check and the constructor see
            // the same wrappers.
            return VF.Controller.IsProjectOpen
                ? VF.Controller.Project.Design.DesignPiers.Where(d => d.IsSelected).Select(d => new UIDesignPier(d))
                    .ToList()
                : Enumerable.Empty<UIDesignPier>();
        }

        #endregion
        
        public override void OnObjectsModified()
        {
            mObjects.ModifyObjects(GetPair, VF.Controller.ModifyDesignPiers);
            // Cleared only after ModifyObjects has read every template through GetPair.
            mObjects.ForEach(o => o.ClearTemplate());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Gets the pair of objects that were modified.
        /// </summary>
        private static ModificationPair<DesignPier> GetPair(UIDesignPier param)
        {
            // A null pair marks an object with no pending edit.
            if (param?.Template == null) return null;
            return ModificationPair.Create(param.Original, param.Template);
        }

        public PierDesignInspector(IEnumerable<UIDesignPier> piers) : base(piers)
        {
        }

        protected override IEnumerable<UIDesignPier> GetUIObjects()
        {
            return GetUI();
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == nameof(UIConcreteColumnParams.Reinforcement))
            {
                // Only the first pier seeds the dialog; a parameters builder that is not a
                // ConcreteParametersBuilder skips the dialog entirely.
                var concreteParameters = (mObjects.FirstOrDefault()?.Parameters?.Original as ConcreteParametersBuilder);
                if (concreteParameters != null)
                {
                    var rebarWindow = new ConcreteColumnReinf(App.Current.MainWindow,
                        concreteParameters.ColumnReinforcement, concreteParameters.UseMetricBars);
                    if (rebarWindow.ShowDialog() == true)
                    {
                        var reinforcement = rebarWindow.Result;
                        foreach (var obj in mObjects)
                        {
                            obj.Parameters?.SetReinforcement(reinforcement);
                        }

                        OnObjectsModified();
                    }
                }
            }

            // Runs for every property name, including after the reinforcement dialog.
            base.ShowDialog(propertyName);
        }

        public override bool HandleChange(Change change)
        {
            if (mObjects.Any(MisMatchReinf)) ResetObjects();

            return base.HandleChange(change);
        }

        private static bool MisMatchReinf(UIDesignPier pile)
        {
            // Compares the two IColumnReinforcement references; two non-concrete parameter sets
            // both give null and count as matching.
            return GetReinf(pile.Original.Parameters) != GetReinf(pile.Parameters.Original);
        }

        private static IColumnReinforcement GetReinf(ParametersBuilder parameters)
        {
            return (parameters as ConcreteParametersBuilder)?.ColumnReinforcement;
        }
    }
}
