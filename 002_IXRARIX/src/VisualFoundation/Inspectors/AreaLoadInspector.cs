using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Inspectors
{
    /// <summary>
    /// Specialized inspector for dealing with UIAreaLoads.
    /// </summary>
    public class AreaLoadInspector : BaseInspector<UIAreaLoad>
    {
        /// <summary>
        /// Tries to get an area load inspector from the selected area load elements.
        /// </summary>
        /// <returns>A new area load inspector, or null if there are no selected area loads.</returns>
        public static AreaLoadInspector TryConstruct()
        {
            IEnumerable<UIAreaLoad> areaLoads = GetUIAreaLoads();
            if (areaLoads.Any())
            {
                // The second argument is not used by the constructor.
                return new AreaLoadInspector(areaLoads, false);
            }
            return null;
        }

        /// <summary>
        /// Gets all area loads from current load case.
        /// Creates UIAreaLoad from selected.
        /// </summary>
        /// <returns>A list of UIAreaLoad.</returns>
        private static IEnumerable<UIAreaLoad> GetUIAreaLoads()
        {
            // Area loads are read only from the load case currently visible, so loads in other
            // cases are never inspected.
            LoadCase currentCase = ModelFilter.Filter.VisibleServiceCase;
            // With no project open or no visible case, an empty sequence is returned and
            // TryConstruct yields null.
            if (VF.Controller.IsProjectOpen && currentCase != null)
            {
                return currentCase.AreaLoads.Where(d => d.IsSelected).Select(d => new UIAreaLoad(d)).ToList();
            }
            return Enumerable.Empty<UIAreaLoad>();
        }

        /// <summary>
        /// Builds <see cref="AreaLoadInspector"/> using objects to be inspected.
        /// </summary>
        /// <param name="uiAreaLoads">Area loads to be inspected.</param>
        /// <param name="justBuild">Boolean to whether or not to close last inspector.</param>
        public AreaLoadInspector(IEnumerable<UIAreaLoad> uiAreaLoads, bool justBuild) : base(uiAreaLoads)
        {
        }

        /// <summary>
        /// Returns the original UI wrapped objects.
        /// </summary>
        /// <returns>The UI members.</returns>
        protected override IEnumerable<UIAreaLoad> GetUIObjects()
        {
            return GetUIAreaLoads();
        }

        /// <summary>
        /// Gets the list of <see cref="IXRARIXPropertyInfo"/>(s) that should be shown in the UI-side inspector.
        /// </summary>
        /// <returns>The list of inspector items, or an empty list if no inspector items are available.</returns>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> props = base.InspectorItems();
            // For a mixed selection only the "Type" property is kept, so fields that exist for
            // just one kind of load are not offered.
            if (!AllSameType())
            {
                return props.Where(p => p.ID == "Type").ToList();
            }
            return props;
        }

        /// <summary>
        /// Checks if all objects being inspected are the same type.
        /// </summary>
        /// <returns>True if all inspected are the same. If none are selected, true.</returns>
        private bool AllSameType()
        {
            if (mObjects.Any())
            {
                UIAreaLoad first = mObjects[0];
                // Objects count as alike when they match the first one on both Type and LoadType.
                return mObjects.All(o => o.Type == first.Type && o.LoadType == first.LoadType);
            }
            return true;
        }

        /// <summary>
        /// Creates Inspector Info Collection.
        /// </summary>
        /// <param name="prop">The Property to put in collection.</param>
        /// <returns>The new collection.</returns>
        private IXRARIXPropertyInfoCollection InspectorProp(IXRARIXPropertyInfo prop)
        {
            // The collection routes dialog requests and modification commits back to this
            // inspector.
            return new IXRARIXPropertyInfoCollection(ShowDialog, OnObjectsModified, prop);
        }

        /// <summary>
        /// Commit the area load modifications to the data model.
        /// </summary>
        public override void OnObjectsModified()
        {
            ModificationSet<AreaLoad> modifications = InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
            if (modifications.Count > 0)
            {
                // Templates are reset only after a real commit; with no modifications they are
                // left as they are.
                VF.Controller.ModifyLoads(modifications);
                //ResetTemplates to create fresh templates so that after another alteration the comparison made when checking for modifications works correctly.
                foreach (UIAreaLoad load in mObjects)
                {
                    // A fresh template is needed so the next comparison sees only edits made after
                    // this commit.
                    load.ResetTemplate();
                }
            }
            // The base commit runs whether or not anything changed.
            base.OnObjectsModified();
        }

        /// <summary>
        /// Get a pair matching the given object to its template.
        /// </summary>
        /// <param name="uiLoad">The element being considered.</param>
        /// <returns>Matching pair, or null if there is no template.</returns>
        private ModificationPair<AreaLoad> GetPair(UIAreaLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
            {
                return new ModificationPair<AreaLoad>(uiLoad.WrappedLoad, uiLoad.Template);
            }
            return null;
        }
    }
}
