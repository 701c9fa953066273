using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// A tab of the find tool: the generated rows of one report table in a read-only grid. Rows
    /// selected in the grid select their objects in the model, and the model's selection is shown
    /// in the grid. Sorting a column sorts the table itself and regenerates it.
    /// </summary>
    public class FindToolTabItem : TabItem
    {
        private readonly ReportTable mTable;
        private readonly DataGrid mDataGrid;
        private TextReport mReport;
        private List<GridRow> mRows = new List<GridRow>();
        private bool mSettingSelection;

        /// <summary>
        /// One grid line: the object the table row reports on and its cell texts in the order of
        /// the included columns.
        /// </summary>
        private class GridRow
        {
            public GridRow(IBaseData data, string[] texts)
            {
                Data = data;
                Texts = texts;
            }

            public IBaseData Data { get; }

            public string[] Texts { get; }
        }

        public FindToolTabItem(TabControl parent, IReportTable table, bool isSelected)
        {
            mTable = table as ReportTable;
            Header = table.Title;
            ToolTip = table.Description;
            mDataGrid = new DataGrid
            {
                IsReadOnly = true,
                AutoGenerateColumns = false,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                HeadersVisibility = DataGridHeadersVisibility.Column
            };
            mDataGrid.SelectionChanged += OnGridSelectionChanged;
            mDataGrid.Sorting += OnSorting;
            Content = mDataGrid;
            parent.Items.Add(this);
            IsSelected = isSelected;
        }

        public ReportTable Table => mTable;

        public DataGrid DataGrid => mDataGrid;

        /// <summary>
        /// The report the table is generated in.
        /// </summary>
        public void SetReport(TextReport report)
        {
            mReport = report;
        }

        /// <summary>
        /// Fills the grid with the table's generated rows and marks the rows of the selected
        /// objects.
        /// </summary>
        public void ShowActive()
        {
            mSettingSelection = true;
            try
            {
                mDataGrid.Columns.Clear();
                var columns = mTable.IncludedColumns;
                for (int c = 0; c < columns.Count; c++)
                {
                    var column = columns[c];
                    string header = string.IsNullOrEmpty(column.SubHeader) ? column.Header : column.Header + " (" + column.SubHeader + ")";
                    mDataGrid.Columns.Add(new DataGridTextColumn
                    {
                        Header = header,
                        Binding = new Binding("Texts[" + c + "]"),
                        SortMemberPath = "Texts[" + c + "]"
                    });
                }

                mRows = new List<GridRow>();
                for (int r = 0; r < mTable.GeneratedRowCount; r++)
                {
                    var texts = new string[columns.Count];
                    for (int c = 0; c < columns.Count; c++)
                        texts[c] = mTable.GeneratedCell(r, c).Text;
                    mRows.Add(new GridRow(mTable.GeneratedRows[r].Data, texts));
                }
                mDataGrid.ItemsSource = mRows;
            }
            finally
            {
                mSettingSelection = false;
            }
            ExternalSelectionChange();
        }

        /// <summary>
        /// Shows the model's selection: the rows of selected objects become the grid's selection.
        /// </summary>
        public void ExternalSelectionChange()
        {
            mSettingSelection = true;
            try
            {
                mDataGrid.SelectedItems.Clear();
                foreach (var row in mRows.Where(r => r.Data != null && r.Data.IsSelected))
                    mDataGrid.SelectedItems.Add(row);
                if (mDataGrid.SelectedItems.Count > 0 && mDataGrid.IsLoaded)
                    mDataGrid.ScrollIntoView(mDataGrid.SelectedItems[0]);
            }
            finally
            {
                mSettingSelection = false;
            }
        }

        private void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (mSettingSelection || !VF.Controller.IsProjectOpen)
                return;
            var selected = mDataGrid.SelectedItems.OfType<GridRow>().Select(r => r.Data).OfType<BaseData>().Distinct().ToList();
            if (selected.Count == 0)
                VF.Controller.UnselectAll();
            else
                VF.Controller.ChangeSelection(selected);
        }

        /// <summary>
        /// A click on a column header sorts the table on that column, the other way round when it
        /// is already sorted on it, and shows the table generated again.
        /// </summary>
        private void OnSorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            int column = mDataGrid.Columns.IndexOf(e.Column);
            if (column < 0 || mReport == null)
                return;
            if (mTable.SortColumn == column)
                mTable.ToggleSortOrder();
            else
            {
                mTable.SortColumn = column;
                mTable.SortOrder = ColumnSortOrder.Ascending;
            }
            mTable.Generate(mReport);
            ShowActive();
        }
    }
}
