#region
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.Immutable;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Data.Structure;
#endregion

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// ReportManager represents a collection of text reports for the 
    /// program. It is a valid file object, but it is managed by the
    /// Project which heavily deals with UI reports, so ReportManager
    /// will also reference the active text report.
    /// 
    /// Along with the collection of reports, ReportManager also has
    /// functions to build up a report and manage which tables are 
    /// visible.
    /// </summary>
    /// <remarks>
    /// Known usages:
    /// 
    /// IProgram Project Accessors
    /// </remarks>
    public class ReportManager
    {
        private IReadOnlyProject mProject;
        private TextReport mActiveTextReport;
        private List<TextReport> mProjectReports;

        /// <summary>
        /// Creates a new report manager with a single Unsaved report empty.
        /// </summary>
        /// <param name="project"> </param>
        public ReportManager(IReadOnlyProject project)
        {
            Debugging.AssertObject(project, "project must be defined");
            mProject = project;

            mActiveTextReport = new TextReport(project, ReportStatus.Unsaved);
            mProjectReports = new List<TextReport>();
        }

        #region Updating
        /// <summary>
        /// Update all the tables in the report and add and remove tables
        /// based on the types specified in the supplied change
        /// </summary>
        /// <param name="change"> </param>
        public void OnChange(Change change)
        {
            // An active report with no tables has nothing to refresh, so every change is ignored
            // until a table is added.
            if (mActiveTextReport.IncludedTables.Count == 0)
                return;
            // Any one of these checks dirties every table; SetTablesDirty(null) is used for the
            // whole report rather than a table list.
            if (CheckFullReport() || CheckChangeType(change) || CheckDeletes(change))
            {
                mActiveTextReport.SetTablesDirty(null);
            }
        }

        private bool CheckFullReport()
        {
            return mActiveTextReport is FullReport;
        }

        private bool CheckChangeType(Change change)
        {
            switch (change.Type)
            {
                //These often require all the tables due to historical easy of using entire report
                case ChangeType.Project:
                case ChangeType.Criteria:
                case ChangeType.Units:
                case ChangeType.ReportSettings:
                case ChangeType.ReportCreated:
                    return true;
                case ChangeType.Data:
                    // A Data change dirties the report if any table holds a changed object's type,
                    // or holds stability results or model type at all, since those can depend on
                    // any model data.
                    return mActiveTextReport.IncludedTables.Any(tb => change.AddedModifiedOrRemoved.Any(d => tb.TableContains(d.GetType(), true)) || tb.TableContains(typeof (StabilityResult), true)
                                                                                                                                             || tb.TableContains(typeof (Project), true));
                case ChangeType.Selection:
                    return mActiveTextReport.HasSelectionFilter;
                case ChangeType.StabilityDone:
                    return mActiveTextReport.IncludedTables.Any(tb => tb.TableContains(typeof (StabilityResult), false));
                case ChangeType.AnalysisDone:
                    return mActiveTextReport.IncludedTables.Any(tb => tb.Group == TableGroup.Results);
                case ChangeType.DesignDone:
                    return mActiveTextReport.IncludedTables.Any(tb => tb.Group == TableGroup.Design);
                //Things that don't affect any tables:
                case ChangeType.MeshingDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.AreaLoadsDone:
                case ChangeType.Save:
                case ChangeType.Window:
                case ChangeType.ReportTables:
                case ChangeType.ReportTableSelect:
                case ChangeType.ReportTemplate:
                    return false;
                default:
                    // Every ChangeType must be listed above; a new enum value reaches here and
                    // throws until it is sorted into one of the groups.
                    throw new ArgumentOutOfRangeException("Type", string.Format(Resources.AddedANewEnumValue, "ChangeType"));
            }
        }

        private bool CheckDeletes(Change change)
        {
            // Each delete flag only matters when a table would show the deleted data; the flags
            // are checked independently, so any one can dirty the report.
            if (change.DeleteStability && mActiveTextReport.IncludedTables.Any(tb => tb.TableContains(typeof (StabilityResult), false)))
                return true;
            if (change.DeleteAnalysisResults && mActiveTextReport.IncludedTables.Any(tb => tb is StaticsCheckTable || tb.Group == TableGroup.Results))
                return true;
            if (change.DeleteUnityChecks && mActiveTextReport.IncludedTables.Any(tb => tb.Group == TableGroup.Design))
                return true;
            return false;
        }

        /// <summary>
        /// Determines if a given table will be dirty from changes since last update.
        /// </summary>
        /// <remarks>
        /// There's actually a lot of heuristics in this function since 
        /// Changes from table to table don't have enough fine-grained information.
        /// For other things, the changes are too coarse-grained to know exactly
        /// what data has been added, removed and modified, so we need to assume the
        /// worst. 
        /// </remarks>
        /// <param name="change">Changes since the last time this table was updated.</param>
        /// <param name="table">The table that needs to be updated</param>
        /// <param name="hasSelectionFilter"> </param>
        /// <returns>True if the table is dirty and needs an update</returns>
        public static bool IsDirty(Change change, IReportTable table, bool hasSelectionFilter)
        {
            return IsDirty(change, table.SequenceOne().ToList(), hasSelectionFilter);
        }

        public static bool IsDirty(Change change, IReadOnlyList<IReportTable> includedTables, bool hasSelectionFilter)
        {
            // An empty table list is never dirty, whatever the change.
            if (includedTables.Count == 0) return false;

            bool dirty = false;

            // Unlike CheckChangeType, this switch has no default, so an unlisted ChangeType leaves
            // the table clean unless a delete flag below marks it.
            switch (change.Type)
            {
                case ChangeType.Selection:
                    dirty = hasSelectionFilter;
                    break;
                case ChangeType.Data:
                    dirty = includedTables.Any(tb =>
                                               change.AddedModifiedOrRemoved.Any(d => tb.TableContains(d.GetType(), true)) || tb.TableContains(typeof (StabilityResult), true) || tb.TableContains(typeof (Project), true));
                    break;
                case ChangeType.MeshingDone:
                    dirty = includedTables.Any(tb => tb.TableContains(typeof (Member), true));
                    dirty |= includedTables.Any(tb => tb.TableContains(typeof (Plate), true));
                    break;
                case ChangeType.MemberMeshingDone:
                    dirty = includedTables.Any(tb => tb.TableContains(typeof (Member), true));
                    break;
                case ChangeType.ReportSettings:
                case ChangeType.ReportCreated:
                    // Anything might change, especially selection output.
                    dirty = true;
                    break;
                case ChangeType.AreaLoadsDone:
                    dirty = includedTables.Any(tb => tb.TableContains(typeof (AreaLoad), true));
                    break;
                case ChangeType.AnalysisDone:
                    dirty = includedTables.Any(tb => tb.TableContains(typeof (StabilityResult), true)) ||
                            includedTables.Any(tb => tb.Group == TableGroup.Results);
                    break;
                case ChangeType.DesignDone:
                    dirty = includedTables.Any(tb => tb.Group == TableGroup.Design);
                    break;
                //Things that purposelly don't affect any tables:
                case ChangeType.Save:
                case ChangeType.Window:
                case ChangeType.ReportTables:
                case ChangeType.ReportTableSelect:
                case ChangeType.ReportTemplate:
                    break;
                case ChangeType.Project:
                case ChangeType.Criteria:
                case ChangeType.Units:
                    // All tables depend on modeling data.
                    dirty = true;
                    break;
            }

            // Delete flags are applied after the switch and OR'd in, so they can dirty a table
            // even for change types that are otherwise ignored, such as Save.
            dirty |= change.DeleteAnalysisResults && includedTables.Any(tb => tb.Group == TableGroup.Results);
            dirty |= change.DeleteAnalysisResults && includedTables.Any(tb => tb is StaticsCheckTable);
            dirty |= change.DeleteUnityChecks && includedTables.Any(tb => tb.Group == TableGroup.Design);
            dirty |= change.DeleteAreaLoads && includedTables.Any(tb => tb.TableContains(typeof (AreaLoad), true));
            // A member mesh delete checks Member with false, while a full mesh delete checks
            // it with true, so the two flags can match different tables.
            dirty |= change.DeleteMemberMesh && includedTables.Any(tb => tb.TableContains(typeof (Member), false));
            dirty |= change.DeleteMesh && includedTables.Any(tb => tb.TableContains(typeof (Member), true));
            dirty |= change.DeleteMesh && includedTables.Any(tb => tb.TableContains(typeof (Plate), true));

            return dirty;
        }

        #endregion

        #region Active Report Building

        /// <summary>
        /// Creates a new empty text report to build.
        /// </summary>
        /// <param name="change">Its nicer to fill in changes rather than create new objects</param>
        /// <returns></returns>
        public Change CreateEmptyReport(Change change)
        {
            mActiveTextReport = new TextReport(mProject, ReportStatus.Unsaved);
            return change;
        }

        /// <summary>
        /// Creates a copy of the given style or report
        /// </summary>
        /// <returns></returns>
        public Change CreateReport(ITextReport style, Change change)
        {
            Debugging.AssertObject(style, "style or report must exist");
            var report = style as FullReport;
            // A FullReport is used as is rather than copied, so later edits to the active report
            // change that same object; any other report or style is copied into a new unsaved
            // report.
            mActiveTextReport = report ?? new TextReport(mProject, ReportStatus.Unsaved, style);
            return change;
        }

        /// <summary>
        /// The actively built report
        /// </summary>
        public IProgramTextReport ActiveTextReport { get { return mActiveTextReport; } }

        #region Updating Active Report

        /// <summary>
        /// Rearranges the tables of the active text report to the given order.
        /// If there are tables missing from the order they are removed from the report.
        /// </summary>
        /// <param name="includedTables">The order of the tables to rearrange to. Tables missing remain in the same order.</param>
        public void ActiveReportRearrangeTables(IReadOnlyList<IReportTable> includedTables, Change change)
        {
            Debugging.AssertObject(includedTables, "includedTables must be defined");
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            mActiveTextReport.RearrangeTables(includedTables);
            // The given order is recorded on the change before FinishChange marks the change's
            // tables dirty.
            change.AddTables(includedTables);
            FinishChange(change);
        }

        /// <summary>
        /// Add the table to the end of the included tables in the report
        /// </summary>
        /// <param name="beforeTable">-1 if the table should be placed at the end of the included tables otherwise the table should be inserted before this displayed index</param>
        public void ActiveReportAddTable(IReportTable table, int beforeTable, Change change)
        {
            Debugging.AssertObject(table, "table must be defined");
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            var added = mActiveTextReport.AddTable(table, beforeTable);
            // AddTable returning null means nothing was added, and then the change is not finished
            // and no tables are marked dirty.
            if (added != null)
                FinishChange(change, added);
        }

        /// <summary>
        /// If the table is running in the report, remove it. Will also
        /// select a new table. If the table is not running no action is
        /// taken. It will only remove top level tables and not sub tables.
        /// </summary>
        /// <param name="table"></param>
        public void ActiveReportRemoveTable(IReportTable table, Change change)
        {
            Debugging.AssertObject(table, "table must be defined");
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            mActiveTextReport.RemoveTable(table);
            FinishChange(change);
        }

        /// <summary>
        /// Change the filter for the active report
        /// </summary>
        /// <param name="filter"></param>
        public void ActiveReportChangeFilter<T>(ModelObjectFilter filter, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            mActiveTextReport.SetFilter<T>(filter);
            FinishChange(change);
        }

        /// <summary>
        /// Change the prefixfor the active report
        /// </summary>
        /// <remarks>The prefix that is actually used is the the <see cref="IModelObject"/> Unit Prefix for whatever type is given</remarks>
        /// <param name="prefix"></param>
        public void ActiveReportChangePrefix<T>(string prefix, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            mActiveTextReport.SetNameFilter<T>(prefix);
            FinishChange(change);
        }

        /// <summary>
        /// Clear all of the service and result case name filters in the active report,
        /// re-enabling all load and result cases.
        /// </summary>
        public void ActiveReportClearFilters(Change change)
        {
            // Empty filter lists re-enable every service and result case.
            mActiveTextReport.ServiceCaseNameFilter = ImmutableList<string>.Empty;
            mActiveTextReport.ResultCaseNameFilter = ImmutableList<string>.Empty;
            mActiveTextReport.SetAllFilters(ModelObjectFilter.ShowAll);
            FinishChange(change);
        }

        /// <summary>
        /// Change the selected table on the report
        /// </summary>
        /// <param name="tableName">The name of the table as seen in the report manager</param>
        /// <param name="change"></param>
        public void ActiveReportSelectTable(string tableName, Change change)
        {
            mActiveTextReport.SetSelectedTable(tableName);
            // An unknown table name leaves no selected table, and the change is then not finished.
            if (mActiveTextReport.SelectedTable != null)
                FinishChange(change, ActiveTable);
        }

        /// <summary>
        /// Rename the selected table on the report
        /// </summary>
        /// <param name="tableName">The new name of the table as seen in the report manager</param>
        /// <param name="change"></param>
        public void ActiveReportRenameSelectedTable(string tableName, Change change)
        {
            change.ErrorMsg = mActiveTextReport.RenameActiveTable(tableName);
            // The change is finished even when renaming fails; the error text is carried in
            // ErrorMsg.
            FinishChange(change, ActiveTable);
        }

        /// <summary>
        /// Change the sorted column on the report
        /// </summary>
        /// <param name="value"></param>
        /// <param name="change"></param>
        public void ActiveReportSortTableColumn(string value, Change change)
        {
            int i = 0;
            foreach (var column in ActiveTable.IncludedColumns)
            {
                // Matches the exact header, or else the first header contained in the value; for
                // example, with headers "Node" and "Node X" and value "Node X", the "Node X"
                // column is chosen. No match leaves the sort unchanged and the change unfinished.
                if (column.Header == value || (value.Contains(column.Header) && !ActiveTable.IncludedColumns.Any(c => c.Header == value)))
                {
                    ActiveTable.SortColumn = i;
                    FinishChange(change, ActiveTable);
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Change the order of the sort of the active table on the report
        /// </summary>
        /// <param name="value"></param>
        /// <param name="change"></param>
        public void ActiveReportSortOrder(ColumnSortOrder value, Change change)
        {
            ActiveTable.SortOrder = value;
            FinishChange(change, ActiveTable);
        }

        public void ActiveReportWidthType(TableWidthType value, Change change)
        {
            ActiveTable.WidthType = value;
            FinishChange(change, ActiveTable);
        }

        /// <summary>
        /// Toggle the echo input option on the report
        /// </summary>
        /// <param name="value"></param>
        /// <param name="change"></param>
        public void ActiveReportDesignShowInput(bool value, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            ActiveTable.EchoInput = value;
            FinishChange(change, ActiveTable);
        }

        public void ActiveReportShowExtremes(ExtremeFilter value, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");
            ActiveTable.ExtremeFilter = value;
            FinishChange(change, ActiveTable);
        }

        public void ActiveReportMemberResultLocations(int locs, Change change)
        {
            // Values outside 2 to 201 are ignored, but the change is still finished, so the table
            // is marked dirty either way.
            if (locs >= 2 && locs <= 201)
                ActiveTable.MemberResultLocations = locs;
            FinishChange(change, ActiveTable);
        }

        /// <summary>
        /// Change the columns displayed on the active table
        /// </summary>
        /// <param name="newCols"></param>
        /// <param name="change"></param>
        public void ActiveReportColumnsChanged(IReadOnlyList<ITableColumn> newCols, Change change)
        {
            ActiveTable.IncludedColumns = newCols;
            FinishChange(change, ActiveTable);
        }

        /// <summary>
        /// Change the service cases displayed on the active report.
        /// </summary>
        /// <param name="caseNames">Names of the service cases to display.</param>
        public void ActiveReportServiceCaseFilter(IReadOnlyList<string> caseNames, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");

            mActiveTextReport.ServiceCaseNameFilter = caseNames;
            FinishChange(change);
        }

        /// <summary>
        /// Change the result cases displayed on the active report.
        /// </summary>
        /// <param name="caseNames">Names of the result cases to display.</param>
        public void ActiveReportResultCaseFilter(IReadOnlyList<string> caseNames, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "must have an active report");

            mActiveTextReport.ResultCaseNameFilter = caseNames;
            FinishChange(change);
        }

        public void ActiveReportSortTableOnColumn(string tableName, int columnIndex, Change change)
        {
            var table = mActiveTextReport.FindTableOrSubTable(tableName) as ReportTable;
            if (table != null)
            {
                // Sort order is toggled even when the column changes, so clicking a new column
                // flips the order that carried over from the old column.
                if (columnIndex != table.SortColumn)
                    table.SortColumn = columnIndex;
                table.ToggleSortOrder();
                FinishChange(change, table);
            }
        }

        /// <summary>
        /// Sets the justification for the given column to the given justification
        /// </summary>
        /// <param name="column"></param>
        /// <param name="j"></param>
        public void ActiveReportSetColumnJustification(ITableColumn column, Justification j, Change change)
        {
            ActiveTable.SetJustification(column, j);
            FinishChange(change, ActiveTable);
        }

        public void ActiveReportMoveTableColumn(string tableName, int iColumnFrom, int iColumnTo, Change change)
        {
            var table = mActiveTextReport.FindTableOrSubTable(tableName) as ReportTable;
            if (table != null)
            {
                table.MoveColumn(iColumnFrom, iColumnTo);
                FinishChange(change, table);
            }
        }

        /// <summary>
        /// Change the fractions of the total width used in a table for the columns
        /// </summary>
        /// <param name="tableName">Unique table name</param>
        /// <param name="fractions">New fraction array, null or empty to reset to even/default</param>
        public void ActiveReportChangeColumnWidths(string tableName, double[] fractions, Change change)
        {
            var table = mActiveTextReport.FindTableOrSubTable(tableName) as ReportTable;
            if (table != null)
            {
                table.ChangeColumnWidths(fractions);
                FinishChange(change, table);
            }
        }

        /// <summary>
        /// Internal to finish up a change
        /// </summary>
        /// <param name="t"></param>
        /// <param name="change"></param>
        private void FinishChange(Change change, ReportTable t = null)
        {
            if (t != null)
            {
                // Examples of sub tables are the "Input" table inside "Model Echo" or "Solution Strategy" table inside "Non-Linear Analysis Results".
                if (t.IsSubTable && t.ParentTable != null)
                    change.AddTable(t.ParentTable);
                else
                    change.AddTable(t);
            }
            // Only the tables collected on the change are marked dirty; a change with no tables
            // passes an empty or null list as it stands.
            mActiveTextReport.SetTablesDirty(change.Tables);
        }

        private ReportTable ActiveTable { get { return mActiveTextReport.SelectedTable as ReportTable; } }

        #endregion

        #endregion

        #region Project Reports
        /// <summary>
        /// Gets an enumeration of reports in the project. Should include
        /// things such as sample reports and manually added in reports.
        /// </summary>
        public IEnumerable<ITextReport> ProjectReports { get { return mProjectReports; } }

        /// <summary>
        /// Saves the active report with the given name in the mManager
        /// so it will be saved with the project. Will remove project
        /// reports with the same name.
        /// </summary>
        /// <param name="name">Name of the report to save in the mManager</param>
        public void SaveActiveReportInProject(string name, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "we must have an active report");
            // Names are unique among project reports: any existing report with the same name is
            // replaced.
            var old = mProjectReports.FirstOrDefault(r => r.Name == name);
            if (old != null)
                mProjectReports.Remove(old);
            // The saved project report is a copy, so later edits to the active report do not
            // change it; the active report only takes the new name.
            var temp = new TextReport(mActiveTextReport.Project, ReportStatus.ProjectReport, mActiveTextReport) {Name = name};
            mProjectReports.Add(temp);
            mActiveTextReport.Name = name;
        }

        /// <summary>
        /// Save the active report as a style
        /// </summary>
        /// <param name="name"></param>
        public void SaveActiveReportAsStyle(string name, Change change)
        {
            mActiveTextReport.Name = name;
            string error = ReportStyleManager.Instance.AddOrUpdateStyle(mActiveTextReport);
            if (!string.IsNullOrEmpty(error))
                change.ErrorMsg = error;
        }

        public void ActiveReportRename(string name, Change change)
        {
            Debugging.AssertObject(mActiveTextReport, "we must have an active report");
            string originalName = mActiveTextReport.Name;
            // A project report is renamed only when no other project report has the new name; it
            // is saved under the new name before the old one is removed. RemoveProjectReport would
            // start an empty report if the active name still matched the old name, but the active
            // report has already been renamed by then.
            if (mActiveTextReport.Status == ReportStatus.ProjectReport && CheckProjectSimilarName(name) == null)
            {
                SaveActiveReportInProject(name, change);
                RemoveProjectReport(originalName, change);
                return;
            }
            // A style is renamed only when the new name is free and the old style is found; the
            // new style is saved before the old one is removed.
            if (mActiveTextReport.Status == ReportStatus.CustomerStyle && ReportStyleManager.Instance.FindStyleByName(name) == null)
            {
                var oldStyle = ReportStyleManager.Instance.FindStyleByName(originalName);
                if (oldStyle != null)
                {
                    SaveActiveReportAsStyle(name, change);
                    ReportStyleManager.Instance.RemoveStyle(oldStyle);
                    return;
                }
            }
            // Any other status, or a name clash, leaves the report unchanged and reports this
            // error.
            change.ErrorMsg = "Could not rename active report.";
        }

        /// <summary>
        /// Remove a report from the manager, as another way to clear an active report
        /// </summary>
        /// <param name="name"></param>
        public void RemoveProjectReport(string name, Change change)
        {
            var report = mProjectReports.FirstOrDefault(r => r.Name == name);
            if (report != null)
            {
                mProjectReports.Remove(report);
                // Removing the report that is currently active also replaces the active report
                // with a new empty one.
                if (mActiveTextReport.Name == report.Name)
                {
                    CreateEmptyReport(change);
                }
            }
        }

        /// <summary>
        /// Remove from the report manager(not the file system) the custom report styles given by name
        /// </summary>
        /// <param name="styles"></param>
        public void RemoveStyles(IEnumerable<ITextReport> styles, Change change)
        {
            foreach (var style in styles)
            {
                // Styles are removed from the style manager only; files on disk are left alone.
                ReportStyleManager.Instance.RemoveStyle(style);
            }
        }

        /// <summary>
        /// Clear all project reports. It's bad to call this.
        /// </summary>
        public void ClearProjectReports()
        {
            mProjectReports.Clear();
        }
        #endregion

        #region IO
        public void Write(BinaryWriter stream)
        {
            // The same marker is written first and last so Read can check both ends of the block
            // with CheckVersion and DoubleCheckVersion; the layout between them is the report
            // count, each project report, then the active report, and Read expects exactly that
            // order.
            stream.Write(20151202);
            stream.Write(mProjectReports.Count);
            foreach (var report in mProjectReports)
            {
                report.Write(stream);
            }

            mActiveTextReport.Write(stream);

            stream.Write(20151202);
        }

        public void Read(BinaryReader stream)
        {
            // Project reports are read before the active report, matching the order Write uses;
            // reading them in any other order would misalign the stream.
            int version = stream.CheckVersion("ReportManager", 20151202);
            mProjectReports.Clear();
            int count = stream.ReadInt32();
            // Loop runs count times starting at 1; a count of zero reads no project reports and
            // leaves the list empty after the Clear above.
            for (int i = 1; i <= count; i++)
            {
                // Every report read here is given ProjectReport status, since only project reports
                // are written in this part of the stream.
                var temp = new TextReport(mProject, ReportStatus.ProjectReport);
                temp.Read(stream);
                mProjectReports.Add(temp);
            }

            // OK version is updated
            if (version >= 20151202)
            {
                mActiveTextReport.Read(stream);
            }

            // Checks the closing marker against the opening one so a stream that was read short or
            // long is caught here.
            stream.DoubleCheckVersion(version);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Checks the project reports for names similar to the ones they want to use on a
        /// user specified report name.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private string CheckProjectSimilarName(string n)
        {
            if (mProjectReports.FirstOrDefault(r => r.Name == n) != null)
                return "There is already a project report named '" + n + "', please use a different name.";
            return null;
        }

        #endregion

    }
}
