/*
 * A WPF control that lets the user find structural elements, loads, results and design objects. It
 * shows one tab per primary report table in those four groups, all backed by a single private text
 * report. OnChange receives project changes: it marks stale tabs dirty and rebuilds the report
 * when the project changes. While the control is visible, it also shows only the tabs suited to
 * the active graphic view and regenerates the selected tab. Per-tab dirty flags and the last tab
 * chosen in each view mode persist between calls, so a table is regenerated only when stale or
 * empty. Report view, member graph and influence diagram views have no find tool.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;
using UI_Graphics = IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// Provides a way for the user to find objects, that is structural elements, loads,
    /// results, etc. 
    /// </summary>
    public partial class FindTool : UserControl
    {
        private TextReport mTextReport = null; // By convention, mTextReport should not be accessed by clients outside the FindTool. It should NOT be made public.
        private ObservableCollection<FindToolTabItem> mTabItems = new ObservableCollection<FindToolTabItem>();
        /// <summary>
        /// True means the tab's table must regenerate rows when next made active. Every tab gets an
        /// entry in the constructor, so GenerateActiveTabReport can index it for any tab in
        /// mTabItems.
        /// </summary>
        private Dictionary<FindToolTabItem, bool> DirtyFlag = new Dictionary<FindToolTabItem, bool>();
        /// <summary>
        /// Remembers the tab in use per view mode so returning to a view restores it; seeded with
        /// null for Model, Results and Design.
        /// </summary>
        private Dictionary<UI_Graphics.GraphicMode, FindToolTabItem> LastSelectedTab 
            = new Dictionary<UI_Graphics.GraphicMode, FindToolTabItem>();
        /// <summary>
        /// Tab whose table the report was last set to; null makes the next GenerateActiveTabReport
        /// set the selected tab's table again.
        /// </summary>
        private FindToolTabItem mCurrentTab = null;
        /// <summary>
        /// Starts as NodeGraph, so the first UpdateVisibleTabs in Model, Results or Design view
        /// takes the view-change path and picks a tab for that view.
        /// </summary>
        private UI_Graphics.GraphicMode mCurrentViewType;

        /// <summary>
        /// Initialize the Find Tool.
        /// </summary>
        public FindTool()
        {
            DataContext = this;
            InitializeComponent();

            mTextReport = new TextReport(Management.VF.Controller.Project, ReportStatus.SystemReport);// Should not be added to Project.Reports, i.e. should not be serialized.
            mTextReport.Name = "FT Report " + System.DateTime.Now.Second.ToString(); // Used to avoid debugging confusion.

            // Tab items:
            foreach (IReportTable table in mTextReport.AvailableTables.Where(tb => TableNeededForFindTool(tb)))
            {
                // All tabs share the one report and start dirty, so each generates rows the first
                // time it becomes active.
                FindToolTabItem item = new FindToolTabItem(mTabControl, table, false);
                item.SetReport(mTextReport);
                mTabItems.Add(item);
                DirtyFlag.Add(item, true);
            }
            
            
            LastSelectedTab.Add(UI_Graphics.GraphicMode.Model, null);
            LastSelectedTab.Add(UI_Graphics.GraphicMode.Results, null);
            LastSelectedTab.Add(UI_Graphics.GraphicMode.Design, null);

            mTabControl.SelectedIndex = 0;
            mTabControl.DataContext = mTabItems;
            mCurrentTab = null;
            mCurrentViewType = UI_Graphics.GraphicMode.NodeGraph;

            // PreviewKeyDown tunnels, so Delete reaches the command here before child controls
            // such as the data grids can handle it.
            this.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Delete)
                {
                    if (UICommands.Delete.CanExecute(null, this))
                        UICommands.Delete.Execute(null, this);
                }
            };
        }

        /// <summary>
        /// Returns true if the object would be visible in the FindTool's current tab. False otherwise and when
        /// the FindTool is not visible.
        /// </summary>
        public bool IsObjectVisible(IXRARIX.Data.BaseData obj)
        {
            // Checks only the current tab's table, and only after it has generated rows; an object
            // in another tab counts as not visible.
            if (obj == null || this.Visibility != Visibility.Visible || mTabControl == null) return false;
            return mCurrentTab?.Table?.HaveGeneratedRows == true ? mCurrentTab.Table.RowsContain(obj) : false;
        }

        /// <summary>
        /// When Project data changes, updates the report to include the changed data.
        /// Updates the visibility of the FindTool's tabs based on Project status (locked, has genenerated rows) 
        /// and the active view type. Selects and generates a report for the selected tab.
        /// </summary>
        public void OnChange(Change change, bool isVisible)
        {
            if (VF.Controller.IsProjectOpen == false) return;

            // In a view without the find tool, only a project change is handled: the report is
            // rebuilt and tabs are marked dirty so they regenerate once a supported view returns.
            if (NoFindToolMode())
            {
                if (change.Type == ChangeType.Project)
                {
                    ResetReport();
                    SetDirtyFlags();
                }
                return;
            }
            
            switch (change.Type)
            {
                case ChangeType.Selection:
                    OnSelectionChange(change.Modified);
                    break;
                // These change types neither dirty nor regenerate any tab.
                case ChangeType.Save:
                case ChangeType.Criteria:
                case ChangeType.StabilityDone:
                case ChangeType.MeshingDone:
                case ChangeType.AreaLoadsDone:
                    break;

                case ChangeType.Project:
                case ChangeType.Data:
                case ChangeType.Window:
                case ChangeType.Units:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AnalysisDone:
                case ChangeType.DesignDone:
                    // The report is replaced before dirty checks so the flags apply to tables now
                    // bound to the new report.
                    if (change.Type == ChangeType.Project) ResetReport();
                    SetDirtyFlags();

                    // Show tabs for the active view, and select/generate the active tab
                    if (!isVisible) return;
                    // A window change or finished analysis can change the visible load or result
                    // case, so the case filters are resynced before choosing tabs.
                    if(change.Type == ChangeType.Window || change.Type == ChangeType.AnalysisDone) SetActiveCases();
                    UpdateVisibleTabs();
                    break;
                default:
                    break;
            }

            // Every tab is rebound to the new report, and the case filter for the active view is
            // applied to it.
            void ResetReport()
            {
                // Clear existing text report
                mTextReport = new TextReport(Management.VF.Controller.Project, ReportStatus.SystemReport);
                mTextReport.Name = "FT Report " + System.DateTime.Now.Second.ToString(); // Used to avoid debugging confusion.
                foreach (FindToolTabItem tabItem in mTabItems)
                {
                    tabItem.SetReport(mTextReport);
                }
                SetActiveCases();
            }

            void SetDirtyFlags()
            {
                foreach(FindToolTabItem tabItem in mTabItems)
                {
                    // Flags are only raised here; GenerateActiveTabReport is what clears them.
                    if(ReportManager.IsDirty(change, tabItem.Table, false))
                    {
                        DirtyFlag[tabItem] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the active view type does not support the FindTool.
        /// </summary>
        public static bool NoFindToolMode()
        {
            return NoFindToolMode(UI_Graphics.BaseGraphics.ActiveViewType);
        }

        /// <summary>
        /// Returns true if the view type does not support the FindTool.
        /// </summary>
        public static bool NoFindToolMode(UI_Graphics.GraphicMode mode)
        {
            return mode == UI_Graphics.GraphicMode.ReportView || mode == UI_Graphics.GraphicMode.MemberGraph
                            || mode == UI_Graphics.GraphicMode.InfluenceDiagram;
        }

        private void OnTabSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // Only a switch from one find-tool tab to another regenerates; a first selection with
            // nothing removed does not.
            if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1 && e.AddedItems[0] is FindToolTabItem && e.RemovedItems[0] is FindToolTabItem)
            {
                GenerateActiveTabReport();
            }
        }

        /// <summary>
        /// In Model view the report is limited to the graphic view's visible service case, and in
        /// Results view to the visible result case's full name; other views leave the filters
        /// alone. If the filter already holds exactly that one name (for example only case A while
        /// A is visible), nothing changes. Otherwise the filter is replaced and only the Loads or
        /// the Results tabs are marked dirty.
        /// </summary>
        private void SetActiveCases()
        {
            //set view based filter for Model and results equivalency
            switch (UI_Graphics.BaseGraphics.ActiveViewType)
            {
                case UI_Graphics.GraphicMode.Model:
                    var modelCaseNameFilter = mTextReport.ServiceCaseNameFilter;
                    var modelVisibleName = ModelFilter.Filter.VisibleServiceCase?.Name;
                    if (modelCaseNameFilter?.Count == 1 && modelCaseNameFilter[0] == modelVisibleName) break;
                    mTextReport.SetSingleLoadCaseFilter(modelVisibleName);
                    foreach (var tabItem in mTabItems.Where(tb => tb.Table.Group == TableGroup.Loads))
                    {
                        DirtyFlag[tabItem] = true;
                    }
                    break;
                case UI_Graphics.GraphicMode.Results:
                    var resultCaseNameFilter = mTextReport.ResultCaseNameFilter;
                    var resultVisibleName = ResultFilter.Filter.VisibleResultCase?.FullName;
                    if (resultCaseNameFilter?.Count == 1 && resultCaseNameFilter[0] == resultVisibleName) break;
                    mTextReport.SetSingleResultCaseFilter(resultVisibleName);
                    foreach (var tabItem in mTabItems.Where(tb => tb.Table.Group == TableGroup.Results))
                    {
                        DirtyFlag[tabItem] = true;
                    }
                    break;
            }
        }


        /// <summary>
        /// Model view shows Model and Loads tables, Results and Design views show their own group,
        /// and every other view shows none.
        /// </summary>
        private bool IsViewTypeVisible(IReportTable table)
        {
            switch(UI_Graphics.BaseGraphics.ActiveViewType)
            {
                case UI_Graphics.GraphicMode.Model:
                    return table.Group == TableGroup.Model || table.Group == TableGroup.Loads;
                case UI_Graphics.GraphicMode.Results:
                    return table.Group == TableGroup.Results;
                case UI_Graphics.GraphicMode.Design:
                    return table.Group == TableGroup.Design;
                default:
                    return false; // graph or report view
            }
        }

        private bool IsResultView
        {
            get
            {
                return UI_Graphics.BaseGraphics.ActiveViewType == UI_Graphics.GraphicMode.Results;
            }
        }

        private bool IsDesignView
        {
            get
            {
                return UI_Graphics.BaseGraphics.ActiveViewType == UI_Graphics.GraphicMode.Design;
            }
        }

        /// <summary>
        /// Each tab whose table type matches a modified object is notified once, even if several
        /// matching objects changed. Tabs whose grid is not loaded or not visible are also marked
        /// dirty so their rows regenerate when they are next shown.
        /// </summary>
        private void OnSelectionChange(IEnumerable<IXRARIX.Data.BaseData> modified)
        {
            if (mTextReport == null) return;

            List<FindToolTabItem> changedTabs = new List<FindToolTabItem>();
            foreach (IXRARIX.Data.BaseData obj in modified)
            {
                foreach(FindToolTabItem tb in mTabItems.Where(tb => ObjectTypeEquivalent(tb, obj) && !changedTabs.Contains(tb)))
                {
                    changedTabs.Add(tb);
                    tb.ExternalSelectionChange();
                    if (tb.DataGrid.IsLoaded == false || tb.DataGrid.Visibility != Visibility.Visible)
                    {
                        DirtyFlag[tb] = true;
                    }
                }
            }
        }

        private void UpdateVisibleTabs()
        {
            foreach (FindToolTabItem tabItem in mTabItems)
            {
                ReportTable table = tabItem.Table;
                // A tab is shown only if its group suits the view and its table would produce rows
                // from the current report.
                tabItem.Visibility = IsViewTypeVisible(table) && table.WouldGenerateRows(mTextReport) ? Visibility.Visible : Visibility.Collapsed;
            }

            // On a view change the tab used in the old view is stored. The new view's stored tab
            // is restored if it is still shown and would have rows; otherwise the first visible
            // tab is chosen, or none.
            if(mCurrentViewType != UI_Graphics.BaseGraphics.ActiveViewType)
            {
                LastSelectedTab[mCurrentViewType] = mCurrentTab;
                FindToolTabItem lastUsed = LastSelectedTab[UI_Graphics.BaseGraphics.ActiveViewType];
                if(lastUsed != null && mTabItems.Contains(lastUsed) && lastUsed.Visibility == Visibility.Visible && lastUsed.Table.WouldGenerateRows(mTextReport))
                {
                    mCurrentTab = lastUsed;
                }
                else
                {
                    mCurrentTab = mTabItems.FirstOrDefault(tb => tb.Visibility == Visibility.Visible);
                }
                mCurrentViewType = UI_Graphics.BaseGraphics.ActiveViewType;
                mTabControl.SelectedItem = mCurrentTab;
                // Cleared so the report below is bound to the chosen tab for this view.
                mCurrentTab = null;
            }
            else
            {
                // Within the same view the selection is kept unless its tab is now hidden or would
                // produce no rows.
                FindToolTabItem currentlySelected = (FindToolTabItem)mTabControl.SelectedItem;
                if (currentlySelected == null || currentlySelected.Visibility != Visibility.Visible || currentlySelected.Table.WouldGenerateRows(mTextReport) == false)
                {
                    mTabControl.SelectedItem = mTabItems.FirstOrDefault(tb => tb.Visibility == Visibility.Visible);
                }
            }
            GenerateActiveTabReport();
        }

        /// <summary>
        /// Sets the report to the selected tab's table when that tab differs from the one last set
        /// or is dirty, then clears its flag. Rows are regenerated only if the tab is dirty or has
        /// none. For example, returning to a clean tab that already has rows passes false, so its
        /// existing rows are shown without regeneration. Calling this again for the same clean tab
        /// does nothing.
        /// </summary>
        private void GenerateActiveTabReport()
        {
            FindToolTabItem tabItem = mTabControl.SelectedItem as FindToolTabItem;
            if (tabItem != null)
            {
                if (mCurrentTab != tabItem || DirtyFlag[tabItem] == true)
                {
                    bool generate = DirtyFlag[tabItem] || tabItem.Table.GeneratedRowCount < 1;
                    mTextReport.SetSingleTable(tabItem.Table, generate);
                    tabItem.ShowActive();
                }
                DirtyFlag[tabItem] = false;
                mCurrentTab = tabItem;
            }
        }

        /// <summary>
        /// Only primary tables in the Model, Loads, Results or Design groups get a tab.
        /// </summary>
        private bool TableNeededForFindTool(IReportTable table)
        {
            if (table.IsPrimary == false) return false;
            switch(table.Group)
            {
                case TableGroup.Model:
                case TableGroup.Loads:
                case TableGroup.Results:
                case TableGroup.Design:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Matches on the exact runtime type. A member whose source is a grade beam or a wall also
        /// matches the GradeBeam or Wall table, so selecting such a member updates that tab. Any
        /// other member matches only on exact type.
        /// </summary>
        internal static bool ObjectTypeEquivalent(FindToolTabItem tb, IXRARIX.Data.BaseData obj)
        {
            if (tb.Table.DataType == obj.GetType()) return true;
            // Treat all grade beams alike. Treat walls alike.
            if(obj is Data.Structure.Member member)
            {
                switch(member.Source)
                {
                    case Data.Structure.MemberSource.GradeBeam:
                        return tb.Table.DataType == typeof(Data.Structure.GradeBeam);
                    case Data.Structure.MemberSource.Wall:
                        return tb.Table.DataType == typeof(Data.Structure.Wall);
                }
            }
            return false;
        }
    }
}
