/*
 * Inspects the design piles selected in the open project through UIDesignPile wrappers. Edits
 * become original/template pairs that the controller commits, the reinforcement property opens a
 * dialog seeded from the first pile, and a change notification resets the objects on a
 * reinforcement mismatch. Pile parameters are reached through an as-cast to
 * UIConcreteColumnParams, so piles with other parameter types are passed over.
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
    public class PileDesignInsp : BaseInspector<UIDesignPile>
    {
        #region Constructors

        public static PileDesignInsp TryConstruct()
        {
            // Yields null when no design pile is selected.
            return GetUI().Map(pile => pile.Any() ? new PileDesignInsp(pile) : null);
        }

        private static IEnumerable<UIDesignPile> GetUI()
        {
            // ToList fixes one snapshot of the selection for both the Any check and the
            // constructor.
            return VF.Controller.IsProjectOpen
                ? VF.Controller.Project.Design.DesignPiles.Where(d => d.IsSelected).Select(d => new UIDesignPile(d))
                    .ToList()
                : Enumerable.Empty<UIDesignPile>();
        }

        #endregion

        public override void OnObjectsModified()
        {
            mObjects.ModifyObjects(GetPair, VF.Controller.ModifyDesignPiles);
            // Cleared only after ModifyObjects has read every template through GetPair.
            mObjects.ForEach(o => o.ClearTemplate());
            base.OnObjectsModified();
        }

        /// <summary>
        /// Gets the pair of objects that were modified.
        /// </summary>
        private static ModificationPair<DesignPile> GetPair(UIDesignPile param)
        {
            // A null pair marks a pile with no pending edit.
            if (param?.Template == null) return null;
            return ModificationPair.Create(param.Original, param.Template);
        }

        public PileDesignInsp(IEnumerable<UIDesignPile> piles) : base(piles)
        {
        }

        protected override IEnumerable<UIDesignPile> GetUIObjects()
        {
            return GetUI();
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == nameof(UIConcreteColumnParams.Reinforcement))
            {
                // No dialog is shown if the first pile's parameters are not UIConcreteColumnParams
                // or wrap no ConcreteParametersBuilder.
                var concreteParameters = ((mObjects.FirstOrDefault()?.Parameters as UIConcreteColumnParams)?.Original as ConcreteParametersBuilder);
                if (concreteParameters != null)
                {
                    var rebarWindow = new ConcreteColumnReinf(App.Current.MainWindow,
                        concreteParameters.ColumnReinforcement, concreteParameters.UseMetricBars);
                    if (rebarWindow.ShowDialog() == true)
                    {
                        var reinforcement = rebarWindow.Result;
                        // Piles whose parameters are not UIConcreteColumnParams keep their
                        // reinforcement.
                        foreach (var obj in mObjects)
                        {
                            (obj.Parameters as UIConcreteColumnParams)?.SetReinforcement(reinforcement);
                        }

                        OnObjectsModified();
                    }
                }
            }

            base.ShowDialog(propertyName);
        }

        public override bool HandleChange(Change change)
        {
            if (mObjects.Any(MisMatchReinf)) ResetObjects();

            return base.HandleChange(change);
        }

        private static bool MisMatchReinf(UIDesignPile pile)
        {
            // Reference comparison. Suppose a pile's stored parameters are concrete with
            // reinforcement R but its UI parameters are not UIConcreteColumnParams: the right side
            // is null, R != null holds, and HandleChange resets the objects.
            return GetReinf(pile.Original.Parameters) !=
                   GetReinf((pile.Parameters as UIConcreteColumnParams)?.Original);
        }

        private static IColumnReinforcement GetReinf(ParametersBuilder parameters)
        {
            return (parameters as ConcreteParametersBuilder)?.ColumnReinforcement;
        }
    }
}
