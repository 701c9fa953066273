/*
 * Builds an inspector for the plate results selected in the visible result case. One combined
 * UIPlateResult is made over all selected plates, and its browsable properties become the grid
 * rows. The per-plate name row is hidden for multiple plates, and a "Plates" row listing every
 * selected name is put first in its place. Any change notification simply rebuilds the object set.
 */
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;

using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class PlateResultInspector : BaseInspector<UIPlateResult>
    {
        /// <summary>
        /// Returns null when no plate results are selected, so the result view can leave this
        /// inspector out.
        /// </summary>
        public static PlateResultInspector TryConstruct()
        {
            IEnumerable<UIPlateResult> uiPlateResults = GetUIPlates();

            if (uiPlateResults.Any())
                return new PlateResultInspector(uiPlateResults);

            return null;
        }
        
        private static IEnumerable<UIPlateResult> GetUIPlates()
        {
            ResultCase currentCase = ResultFilter.Filter.VisibleResultCase;

            if (VF.Controller.IsProjectOpen && currentCase != null)
                return currentCase.PlateResults.Where(d => d.IsSelected).Select(d => new UIPlateResult(d)).ToList();

            return Enumerable.Empty<UIPlateResult>();
        }

        public PlateResultInspector(UIPlateResult uiPlateResult)
            : base(uiPlateResult)
        {
        }

        public PlateResultInspector(IEnumerable<UIPlateResult> uiPlateResults)
            : base(uiPlateResults)
        {
        }


        protected override IEnumerable<UIPlateResult> GetUIObjects()
        {
            return GetUIPlates();
        }

        
        /// <summary>
        /// Ignores the kind of change and always re-reads the selection.
        /// </summary>
        public override bool HandleChange(Change changeInfo)
        {
            return ResetObjects();
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> items = new List<IXRARIXPropertyInfo>();

            if(mObjects.Count > 0)
            {
                foreach(UIPlateResult mObject in mObjects)
                {
                    // Each selected plate gets the callback, so it can ask for the grid categories
                    // to be rebuilt.
                    mObject.CategoriesInvalid = OnCategoriesInvalid;
                }
                // The combined wrapper exists only to produce the merged property rows; it is
                // rebuilt on each call.
                var tempResult = new UIPlateResult(mObjects, false, null);
                // exclude plate name when there's a multi-selection
                foreach(var item in tempResult.BrowsableProperties())
                {
                    if(item.ID != "PlateName" || mObjects.Count == 1)
                        items.Add(item);
                }

                if(mObjects.Count > 1)
                {
                    // add plates line
                    var platesList = "";
                    // Joins names with ", " between them and none at the end, so plates P1, P2 and
                    // P3 give "P1, P2, P3".
                    for(int i = 0; i < mObjects.Count; i++)
                    {
                        platesList += mObjects[i].PlateName;
                        if(i < mObjects.Count - 1)
                        {
                            platesList += ", ";
                        }
                    }

                    ReadOnlyPropertyInfo nameInfo = new ReadOnlyPropertyInfo("Plates", "Plates",
                                                                             "The currently selected results",
                                                                             "Selected", platesList);
                    // Index 0 places the list of names above every other row.
                    items.Insert(0, nameInfo);      
                }
            }
            

            return items;
        }
    }
}
