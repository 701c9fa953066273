/*
 * Shows the settings of the table currently selected in the active text report as an editable
 * property inspector. On each change while a project is open, the control updates the column list
 * and builds a fresh UISelectedTable for the selected table, or for none when the report has no
 * included tables. Property setters on UISelectedTable do not change the table object. They call
 * the controller's methods for the active report, which then raises further changes.
 * Extreme-filter edits go into a builder and are sent to the controller only by the Modified
 * callback.
 */
using IXRARIX.Data.Report;
using IXRARIX.UI.Inspector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data.Reporting;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for SelectedTableInspector.xaml
    /// </summary>
    public partial class SelectedTableInspector : UserControl
    {
        public SelectedTableInspector()
        {
            InitializeComponent();
        }

        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                mReportTableColumns.OnChange(change);

                var report = VF.Controller.ActiveTextReport;
                // SelectedTable is read only when the report includes at least one table;
                // otherwise the wrapper gets null and shows its placeholder title.
                var selected = new UISelectedTable(report != null && report.IncludedTables.Count > 0 ? report.SelectedTable : null);
                mTableFilterInspector.Inspector = new NotifyInspector(selected, Modified);
            }
        }

        /// <summary>
        /// Compares the table's current extreme filter with a frozen snapshot of the edited
        /// builder. It calls the controller only when both exist and differ, so edits that leave
        /// the filter unchanged do not update the report.
        /// </summary>
        private void Modified()
        {
            UISelectedTable s = (UISelectedTable)((SingleInspector)mTableFilterInspector.Inspector).Single;
            ExtremeFilter old = s.Table?.ExtremeFilter;
            ExtremeFilter neww = s.Extremes?.ToImmutable();
            if (old != null && neww != null && !old.Equals(neww))
                VF.Controller.ActiveReportShowExtremes(neww);
        }
    }

    public class UISelectedTable : UIObject
    {
        private readonly IReportTable mTable;
        /// <summary>
        /// Builder made from the table's extreme filter when the wrapper is created; null when
        /// there is no table.
        /// </summary>
        private readonly ExtremeFilterBuilder mExtremes;

        [System.ComponentModel.Browsable(false)]
        public IReportTable Table
        {
            get { return mTable; }
        }
        public UISelectedTable(IReportTable table)
        {
            mTable = table;
            mExtremes = Table?.ExtremeFilter.ToBuilder();
        }

        [System.ComponentModel.Category("Selected Table")]
        [System.ComponentModel.DisplayName("Title")]
        [System.ComponentModel.Description("The title to use at the top of the table in the report")]
        public string Title
        {
            // This placeholder text also marks the no-table state in IsPropertyReadOnly, so both
            // places must use the same string.
            get { return Table?.Title ?? "(Click inside a table)"; }
            set
            {
                // Blank or whitespace-only names are ignored and the title stays as it was.
                if (!String.IsNullOrWhiteSpace(value))
                    VF.Controller.ActiveReportRenameSelectedTable(value);
            }
        }

        [System.ComponentModel.Description("Select which column to use when sorting the table data.\r\n" +
            "The remaining columns will be sorted in ascending order\r\n" +
            "from left to right.")]
        [StringComboBox]
        [System.ComponentModel.Category("Selected Table")]
        [System.ComponentModel.DisplayName("Sort Column")]
        public string SortColumn
        {
            get
            {
                if (Table == null) return "";
                if (!Table.IncludedColumns.Any()) return "";
                // Table.SortColumn is used as a position within IncludedColumns to find the header
                // that is shown.
                int index = Table.SortColumn;
                return Table.IncludedColumns.Skip(index).First().Header;
            }
            set
            {
                // do not use value as index, because the order of the combobox is different than the order in report columns
                VF.Controller.ActiveReportSortColumn(value);
            }
        }

        /// <summary>
        /// Built on first use and shared by all instances; maps each sort order's display name to
        /// its enum value for EnumConverter.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mSortOrderMap = MakeLazyMap<ColumnSortOrder>(ReportEnumHelper.ColumnSortOrders, i => ReportEnumHelper.Name(i));
        [System.ComponentModel.Category("Selected Table")]
        [System.ComponentModel.DisplayName("Sort Order")]
        [System.ComponentModel.Description("Ascending = A>Z and Smallest>Largest.\r\nDecending = Z>A and Largest>Smallest")]
        public ColumnSortOrder SortOrder
        {
            get { return Table?.SortOrder ?? ColumnSortOrder.Ascending; }
            set { VF.Controller.ActiveReportSortOrder(value);  }
        }

        [System.ComponentModel.Category("Selected Table")]
        [System.ComponentModel.DisplayName("Result Offsets")]
        [System.ComponentModel.Description("Locations along member (3-201) for interpolated results. \r\nDecrease for shorter reports. Use other tables for locating exact extremes.")]
        public string MemberLocations
        {
            get { return Table?.MemberResultLocations.ToString() ?? "Error!"; }
            // Only text that parses as an integer from 2 to 201 inclusive is passed on. Anything
            // else is dropped without a message, and the getter then shows the stored value again.
            set { int ml; if (Int32.TryParse(value, out ml) && ml >= 2 && ml <= 201 ) VF.Controller.ActiveReportMemberResultLocations(ml); }
        }

        private static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mWidthTypeMap = MakeLazyMap<TableWidthType>(ReportEnumHelper.TableWidthTypes, i => ReportEnumHelper.Name(i));
        [System.ComponentModel.Category("Selected Table")]
        [System.ComponentModel.Description("How much of the page width should the table occupy? Combine with Allow Side-by-Side to make shorter reports.")]
        [System.ComponentModel.DisplayName("Page Width")]
        public TableWidthType WidthType
        {
            get { return Table?.WidthType ?? TableWidthType.Full; }
            set { VF.Controller.ActiveReportWidthType(value); }
        }

        public ExtremeFilterBuilder Extremes
        {
            get { return mExtremes; }
        }

        [System.ComponentModel.DisplayName("Include Parameters")]
        [System.ComponentModel.Description("Show or hide input design parameters and settings for each group.")]
        [System.ComponentModel.Category("Selected Table")]
        [BooleanText("Yes", "No")]
        public bool EchoInput
        {
            get { return Table?.EchoInput ?? false; }
            set { VF.Controller.ActiveReportDesignShowInput(value); }
        }

        /// <summary>
        /// Gives display-name maps for the two enum properties that have them; other properties use
        /// the base class's map.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "SortOrder": return mSortOrderMap.Value;
                case "WidthType": return mWidthTypeMap.Value;
                default: return base.EnumConverter(propertyName);
            }
        }
        /// <summary>
        /// Nothing is shown when no project is open. With a project open, Title always shows so
        /// that the placeholder is visible. Every other property needs a selected table, and some
        /// need more: result offsets only for tables that use member result locations, extremes
        /// only where the table can show them, parameters only with sub-tables, and sorting for
        /// every group except graphics. Properties not listed here show whenever a table is
        /// selected.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (VF.Controller.IsProjectOpen)
            {
                bool hasTable = Table != null;
                switch (propertyName)
                {
                    case "Title": return true;
                    case "MemberLocations": return hasTable && (Table as BaseReportTable)?.UsesMemberResultLocations == true;
                    case "Extremes": return hasTable && Table.CouldShowExtremesOnly;
                    case "EchoInput": return hasTable && Table.HasSubTables;
                    case "SortOrder":
                    case "SortColumn":
                        return hasTable && (Table.Group != TableGroup.Graphic);
                    case "WidthType":
                        return hasTable;
                }
                return hasTable;
            }
            return false;
        }
        /// <summary>
        /// Lists the included column headers in column order for the sort combo box. Every other
        /// property, or no table, gets an empty list.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            bool hasTable = Table != null;
            if (propertyName == "SortColumn" && hasTable)
                return Table.IncludedColumns.Select(c => c.Header).ToList();
            return new List<string>();
        }
        /// <summary>
        /// Title is locked while it shows the no-table placeholder, so a name cannot be entered
        /// when there is no table to rename.
        /// </summary>
        public override bool IsPropertyReadOnly(string propertyName)
        {
            if (propertyName == "Title")
                return Title == "(Click inside a table)";
            return base.IsPropertyReadOnly(propertyName);
        }
    }
}
