/*
 * Builds an inspector for the whole result case that is currently visible, wrapped together with
 * the project's sliding coefficient of friction. It adds location-based plate result rows under a
 * category that starts collapsed. On a change it rebuilds when the visible case has switched,
 * invalidates categories on a unit change, and otherwise refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Inspectors.Results;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class ResultCaseInspector : BaseInspector<UIResultCase>
    {
        #region Constructors

        public static ResultCaseInspector TryConstruct()
        {
            UIResultCase results = GetResults();

            if (results != null)
                return new ResultCaseInspector(results);

            return null;
        }

        /// <summary>
        /// Yields null when no project is open or no result case is visible, and TryConstruct then
        /// returns null too.
        /// </summary>
        private static UIResultCase GetResults()
        {
            ResultCase currentCase = ResultFilter.Filter.VisibleResultCase;

            if (Management.VF.Controller.IsProjectOpen && currentCase != null)
                return new UIResultCase(currentCase, VF.Controller.Project.Criteria.SlidingCoefficientOfFriction);
            return null;
        }

        public ResultCaseInspector(UIResultCase uiResultCase)
            : base(uiResultCase)
        {
        }
        
        #endregion

        protected override IEnumerable<UIResultCase> GetUIObjects()
        {
            UIResultCase result = GetResults();

            // Wrapped as a one-element sequence because the base class works with collections of
            // objects.
            if (result != null)
                return new[] { result };

            return Enumerable.Empty<UIResultCase>();
        }

        public override bool HandleChange(Change changeInfo)
        {
            // A reference comparison means only a different case object triggers a full rebuild.
            if (!ReferenceEquals(mObjects[0].WrappedCase, ResultFilter.Filter.VisibleResultCase))
                return ResetObjects();

            if (changeInfo.Type == ChangeType.Units)
            {
                // Unit changes alter how the displayed values are formatted, so the categories are
                // rebuilt before the refresh.
                OnCategoriesInvalid();
            }
            Refresh();

            return true;
        }

       

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            // Given Refresh as its callback, so the location rows can ask this inspector to
            // redraw.
            var plateResultsAtLocation = new PlateResultsAtLocation(new Action<string>(Refresh));
            List<IXRARIXPropertyInfo> items = base.InspectorItems();
            items.AddRange(plateResultsAtLocation.BrowsableProperties());
            return items;
        }

        #region Overrides

        /// <summary>
        /// Keeps "Location Results" collapsed at first; every other category follows the base
        /// default.
        /// </summary>
        protected override bool CategoryStartsExpanded(string categoryName)
        {
            if (categoryName == "Location Results")
                return false;
            return base.CategoryStartsExpanded(categoryName);
        }

        #endregion

    }
}
