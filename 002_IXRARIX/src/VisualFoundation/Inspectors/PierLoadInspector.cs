/*
 * Inspects the pier loads selected in the currently visible service case. Edits are collected as
 * original/template pairs and either sent to the controller as one modification set or, when the
 * inspector was built with justBuild set, written back into the wrappers without going through the
 * controller. After a rebuild, the object list again comes from the selected loads in the visible
 * case.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class PierLoadInspector : BaseInspector<UIPierLoad>
    {
        private bool mJustBuild;
        
        /// <summary>
        /// Returns null when no pier load is selected, so callers must check the result.
        /// </summary>
        public static PierLoadInspector TryConstruct()
        {
            var uiNodeLoads = GetUINodeLoads();
            if (uiNodeLoads.Any())
            {
                return new PierLoadInspector(uiNodeLoads, false);
            }
            return null;
        }
        
        private static IEnumerable<UIPierLoad> GetUINodeLoads()
        {
            var lc = ModelFilter.Filter.VisibleServiceCase;
            // With no open project or no visible service case, the inspector has nothing to show.
            if (VF.Controller.IsProjectOpen && lc != null)
            {
                // ToList takes a snapshot of the current selection instead of a query that would
                // change as selection changes.
                return (from d in lc.PierLoads where d.IsSelected select new UIPierLoad(d)).ToList();
            }
            return Enumerable.Empty<UIPierLoad>();
        }
        
        /// <summary>
        /// When justBuild is true, edits stay in the wrappers and the controller is never asked to
        /// modify loads.
        /// </summary>
        public PierLoadInspector(IEnumerable<UIPierLoad> uiNodeLoads, bool justBuild) : base(uiNodeLoads)
        {
            mJustBuild = justBuild;
        }
        
        protected override IEnumerable<UIPierLoad> GetUIObjects()
        {
            return GetUINodeLoads();
        }
        
        public override void OnObjectsModified()
        {
            // GetPair is passed so that only wrappers carrying a Template produce a pair; the
            // others return null.
            ModificationSet<PierLoad> set =
                InspectorUtilites.CollectModifiedObjects<PierLoad, UIPierLoad>(mObjects, this.GetPair);
            if (set.Count > 0)
            {
                if (mJustBuild)
                {
                    foreach (ModificationPair<PierLoad> pair in set)
                    {
                        // Wrappers are matched to pairs by the load reference they wrap.
                        UIPierLoad ui = mObjects.FirstOrDefault(x => x.WrappedLoad == pair.Original);
                        if (ui != null) 
                        {
                            // Swapping in the template makes later edits build on the changed load
                            // rather than the original.
                            ui.WrappedLoad = pair.Template;
                        }
                    }
                }
                else
                {
                    VF.Controller.ModifyLoads(set);
                }
            }
            base.OnObjectsModified();
        }
        
        private ModificationPair<PierLoad> GetPair(UIPierLoad uiLoad)
        {
            if (uiLoad != null && uiLoad.Template != null)
            {
                return new ModificationPair<PierLoad>(uiLoad.WrappedLoad, uiLoad.Template);
            }
            return null;
        }
        
        protected override void RefreshInspectorLevelItems()
        {
            base.RefreshInspectorLevelItems();
        }
    }
}
